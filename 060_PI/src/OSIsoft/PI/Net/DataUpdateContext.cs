/*
 * Keeps a client-side set of stream IDs signed up for update events on a server consumer, and lets
 * callers add streams, remove streams and read or peek at the queued events. Add and Remove hold
 * the write lock of a ReaderWriterLockSlim while they change the set. Read and Peek hold the read
 * lock while they check the set and hand off to the base UpdateContext. Each server call that
 * succeeds stamps _timeOfPreviousCall, and IsTimeout compares against that stamp. When it has
 * expired, Add signs up the whole set again, and Remove checks the consumer's connection status
 * first. The server version picks between UpdateSignup<T> and LegacyUpdateSignup, and both write
 * into the same _streamIDs set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The base receives a lambda that wraps each native UpdateCollection in an
    /// EventUpdates&lt;T&gt;, so every read yields a collection of T built by the factory.
    /// </summary>
    public class DataUpdateContext<T> : UpdateContext<IReadOnlyCollection<T>>
    {
        /// <summary>
        /// Not readonly because Cleanup sets it to null, and the read and peek methods treat null
        /// as disposed.
        /// </summary>
        ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        /// <summary>
        /// Sent next to every stream ID in signup and cancel calls; for a reattached consumer,
        /// RetrieveSignupList checks it against the server's record.
        /// </summary>
        int _databaseFlag;
        /// <summary>
        /// Only LegacyUpdateSignup receives this value; the time-series strategy is built without
        /// it.
        /// </summary>
        readonly ushort _flag;
        /// <summary>
        /// Stays at its default value until the first recorded call, and that value makes IsTimeout
        /// true.
        /// </summary>
        DateTime _timeOfPreviousCall;
        /// <summary>
        /// IDs in this set are treated as signed up; the signup strategies add each accepted ID,
        /// and removal takes IDs out before the cancel call is sent.
        /// </summary>
        readonly HashSet<int> _streamIDs = new HashSet<int>();
        /// <summary>
        /// Passed to UpdateSignup&lt;T&gt; only by the Add overload that returns initial events.
        /// </summary>
        readonly IEventFactory<T> _factory;

        /// <summary>
        /// Non-persistent context: no context UID is given, so no server-side signup list is
        /// loaded.
        /// </summary>
        internal DataUpdateContext(ClientChannel channel, int databaseFlag, ushort flag, TimeSpan timeout, UpdateProducer producer, IEventFactory<T> factory)
            : this(channel, databaseFlag, flag, timeout, producer, factory, false)
        { }

        /// <summary>
        /// Persistent context; a non-default contextUid reattaches to an existing consumer and
        /// loads its signups.
        /// </summary>
        internal DataUpdateContext(ClientChannel channel, int databaseFlag, ushort flag, TimeSpan timeout, UpdateProducer producer, IEventFactory<T> factory, Guid contextUid)
            : this(channel, databaseFlag, flag, timeout, producer, factory, true, contextUid)
        { }

        /// <summary>
        /// Both internal constructors end here; isPersistent and contextUid go to the base, which
        /// creates Consumer.
        /// </summary>
        private DataUpdateContext(ClientChannel channel, int databaseFlag, ushort flag, TimeSpan timeout, UpdateProducer producer, IEventFactory<T> factory, bool isPersistent, Guid contextUid = default)
            : base(channel, timeout, producer, updates => new EventUpdates<T>(channel, producer, updates, factory), isPersistent, contextUid)
        {
            _factory = factory;
            _databaseFlag = databaseFlag;
            _flag = flag;

            // The default Guid means a new registration, so the set starts empty.
            if (Consumer.IsPersistent && contextUid != default)
            {
                RetrieveSignupList();
            }
        }

        /// <summary>
        /// Reinterprets the producer's numeric type as a DataUpdateContextType.
        /// </summary>
        public DataUpdateContextType ContextType => (DataUpdateContextType)Consumer.Producer.ProducerType;

        /// <summary>
        /// Example: with a 5-minute Consumer.Timeout and a last call 6 minutes ago, this is true.
        /// </summary>
        private bool IsTimeout => DateTime.UtcNow - _timeOfPreviousCall > Consumer.Timeout;

        /// <summary>
        /// Builds new Stream objects from the IDs on each enumeration, and does so without taking
        /// the lock.
        /// </summary>
        public IEnumerable<Stream> RegisteredStreams => _streamIDs.Select(id => new Stream(Channel, id));

        /// <summary>
        /// Returns ReregisterConsumer's answer for the original failure; if reregistering throws,
        /// both exceptions surface together so the first cause is kept.
        /// </summary>
        private bool ReregisterConsumerWhenFailing(PIException failure)
        {
            try
            {
                return ReregisterConsumer(failure);
            }
            catch (Exception exception)
            {
                throw new AggregateException(failure, exception);
            }
        }

        /// <summary>
        /// Sends one signup request for the streams not yet in the set and maps the server's per-ID
        /// error codes back to positions in the caller's list. After a first PIException it
        /// reregisters the consumer and tries once more.
        /// </summary>
        private OperationStatus<Stream> InvokeSignupRPC(IReadOnlyList<Stream> streams, IUpdateSignup signup)
        {
            // Example: input IDs 7, 3, 7, 5, with 5 already in the set, become 3, 7.
            var uniqueIDs = streams.Select(stream => stream.ID).Distinct().Where(signup.NeedProcess).OrderBy(i => i);
            using (var streamIDs = new Int32Array())
            using (var databaseFlags = new Int32Array())
            {
                foreach (var id in uniqueIDs)
                {
                    streamIDs.Add(id);
                    databaseFlags.Add(_databaseFlag);
                }

                // Every ID was a duplicate or already signed up, so an empty status is returned
                // with no server call.
                if (streamIDs.Count == 0)
                {
                    return new OperationStatus<Stream>();
                }

                // Maps each sent ID to its position in the request, which is also the position of
                // its code in errors.
                var invokedIndex = new SortedList<int, int>();
                for (var index = 0; index < streamIDs.Count; index++)
                {
                    invokedIndex.Add(streamIDs[index], index);
                }

                // The catch filter matches only while this is false, so a second PIException
                // propagates to the caller.
                var signedUp = false;
                while (true)
                {
                    using (var handle = new OperationHandle(Channel, PIObjectType.User, true))
                    {
                        Int32Array errors = null;
                        try
                        {
                            signup.Invoke(handle, Consumer, streamIDs, databaseFlags, out errors);
                            _timeOfPreviousCall = DateTime.UtcNow;

                            // Information means every ID succeeded, so all of them are recorded
                            // without reading errors.
                            if (handle.Status.Type == PIStatusType.Information)
                            {
                                for (int i = 0; i < streamIDs.Count; i++)
                                {
                                    signup.UpdateSignupList(streamIDs[i]);
                                }

                                return new OperationStatus<Stream>();
                            }

                            // Walks the caller's original list so that each error carries the
                            // caller's index i; with input [7, 3, 7] and an error on 7, entries
                            // are added at 0 and 2.
                            var status = new OperationStatus<Stream>(handle.Status);
                            for (int i = 0; i < streams.Count; i++)
                            {
                                var stream = streams[i];
                                // Streams filtered out by NeedProcess are missing from
                                // invokedIndex and get no entry.
                                if (invokedIndex.TryGetValue(stream.ID, out var index))
                                {
                                    var error = errors[index];
                                    if (error == 0)
                                    {
                                        signup.UpdateSignupList(stream.ID);
                                    }
                                    else
                                    {
                                        status.Add(stream, new PIStatus(error, PIObjectType.Unknown), i);
                                    }
                                }
                            }

                            return status;
                        }
                        catch (PIException exception) when (!signedUp)
                        {
                            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceWarning(Resources.TracingResource.PINet, "DataUpdateContext<T>.InvokeSignupRPC", "Fail to signup new points. Reregister consumer");
                            // When reregistration returns false, the original exception is
                            // rethrown; otherwise the loop runs again with a new handle.
                            if (!ReregisterConsumerWhenFailing(exception))
                            {
                                throw;
                            }

                            signedUp = true;
                        }
                        finally
                        {
                            // The errors array from each attempt is disposed here, including the
                            // failed first attempt.
                            errors?.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every Add overload enters through here, under the write lock.
        /// </summary>
        private OperationStatus<Stream> Signup(IEnumerable<Stream> streams, IUpdateSignup signup)
        {
            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterWriteLock("Signup");
            _lock.EnterWriteLock();
            try
            {
                // The consumer must finish registering before any signup uses its registration
                // key.
                Consumer.WaitForRegistration();

                // After a timeout with a non-empty set, the new IDs are merged into the set first
                // so that they are included when Signup(false) runs, and InvokeSignupRPC is
                // skipped.
                if (_streamIDs.Count > 0 && IsTimeout)
                {
                    OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextTimeout();
                    try
                    {
                        foreach (var stream in streams)
                        {
                            _streamIDs.Add(stream.ID);
                        }

                        Signup(false);
                    }
                    catch (PIException exception)
                    {
                        OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextResignupFail();
                        if (!ReregisterConsumerWhenFailing(exception))
                            throw;
                    }

                    // This path reports no per-stream results.
                    return new OperationStatus<Stream>();
                }

                // Materialized once so it can be indexed and walked again when errors are mapped.
                var list = streams as IReadOnlyList<Stream> ?? streams.ToList();
                return InvokeSignupRPC(list, signup);
            }
            finally
            {
                _lock.ExitWriteLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitWriteLock("Signup");
                // Runs after the write lock is released, whether the signup returned or threw.
                HandleRecoveryStateErrors();
            }
        }

        /// <summary>
        /// Signs up the whole set on the given channel in one call; IDs that the server rejects are
        /// dropped from the set and traced, not thrown.
        /// </summary>
        internal override void Signup(ClientChannel channel)
        {
            if (!_streamIDs.Any())
            {
                return;
            }

            IUpdateSignup signup;
            if (channel.ServerVersion.SupportTimeSeriesUpdates(out _))
            {
                signup = new UpdateSignup<T>(_streamIDs, null);
            }
            else
            {
                signup = new LegacyUpdateSignup(_streamIDs, _flag);
            }

            using (OperationHandle handle = new OperationHandle(channel, PIObjectType.User, true))
            using (Int32Array streamIDs = new Int32Array())
            using (Int32Array databaseFlags = new Int32Array())
            {
                foreach (int id in _streamIDs)
                {
                    streamIDs.Add(id);
                    databaseFlags.Add(_databaseFlag);
                }

                signup.Invoke(handle, Consumer, streamIDs, databaseFlags, out Int32Array errors);
                using (errors)
                if (errors != null)
                {
                    for (int i = 0; i < errors.Count; i++)
                    {
                        if (errors[i] != 0)
                        {
                            // errors follows the order in which IDs were copied from the set; the
                            // loop walks the arrays, so removing from the set here does not
                            // disturb it.
                            _streamIDs.Remove(streamIDs[i]);
                            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceWarning(Resources.TracingResource.DataUpdateContextRequestUpdate, string.Format(Resources.TracingResource.DataUpdateContextRequestUpdateSignupError, streamIDs[i], new PIStatus(errors[i], PIObjectType.Unknown)));
                        }
                    }
                }

                // Stamped only after Invoke returns; if Invoke throws, the previous time is kept.
                _timeOfPreviousCall = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Any result other than Information becomes an exception; a warning throws the single
        /// stream's own status.
        /// </summary>
        public void Add(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var result = Add(new[] { stream });
            if (result.Type != PIStatusType.Information)
            {
                if (result.Type == PIStatusType.Warning)
                {
                    throw result.Warnings.Single().Status.ToException();
                }

                throw result.ToException();
            }
        }

        public OperationStatus<Stream> Add(IEnumerable<Stream> streams)
        {
            if (streams == null)
            {
                throw new ArgumentNullException(nameof(streams));
            }

            var version = Channel.ServerVersion;

            IUpdateSignup signup;
            // A default server version and servers that report time-series support use
            // UpdateSignup<T> without a factory, so no initial events are built.
            if (version.IsDefault() || version.SupportTimeSeriesUpdates(out _))
            {
                signup = new UpdateSignup<T>(_streamIDs, null);
            }
            else
            {
                signup = new LegacyUpdateSignup(_streamIDs, _flag);
            }

            return Signup(streams, signup);
        }

        /// <summary>
        /// Valid only for TimeSeries contexts; the factory is passed so the signup object can
        /// collect initial events, which are read after Signup returns.
        /// </summary>
        public OperationStatus<Stream> Add(IEnumerable<Stream> streams, out IEnumerable<T> initialEvents)
        {
            if (streams == null)
            {
                throw new ArgumentNullException(nameof(streams));
            }

            if (ContextType != DataUpdateContextType.TimeSeries)
            {
                throw new InvalidOperationException("Invalid update context type");
            }

            UpdateSignup<T> signup = new UpdateSignup<T>(_streamIDs, _factory);
            OperationStatus<Stream> status = Signup(streams, signup);
            initialEvents = signup.InitialEvents;
            return status;
        }

        /// <summary>
        /// Returns an empty list, never null, when maxCount is zero, the set is empty, or the base
        /// returns null.
        /// </summary>
        public override IReadOnlyCollection<T> Read(int maxCount = 4096)
        {
            if (_lock == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterReadLock("Read");
            _lock.EnterReadLock();
            try
            {
                // This path waits for registration but does not touch the consumer's queue or the
                // timestamp.
                if (maxCount == 0 || _streamIDs.Count == 0)
                {
                    Consumer.WaitForRegistration();
                    return new List<T>();
                }

                var readResult = base.Read(maxCount);

                // A successful read counts as server contact and resets the timeout clock.
                _timeOfPreviousCall = DateTime.UtcNow;

                return readResult ?? new List<T>();
            }
            finally
            {
                _lock.ExitReadLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitReadLock("Read");
            }
        }

        /// <summary>
        /// ReaderWriterLockSlim is thread-affine, so the read lock covers only the start of the
        /// base read and is released before the await, which may resume on another thread.
        /// </summary>
        public override async Task<IReadOnlyCollection<T>> ReadAsync(int maxCount = 4096)
        {
            if (_lock == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            const string methodName = nameof(ReadAsync);
            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterReadLock(methodName);
            _lock.EnterReadLock();
            Task<IReadOnlyCollection<T>> readTask;
            try
            {
                if (maxCount == 0 || _streamIDs.Count == 0)
                {
                    Consumer.WaitForRegistration();
                    return new List<T>();
                }

                readTask = base.ReadAsync(maxCount);
            }
            finally
            {
                _lock.ExitReadLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitReadLock(methodName);
            }

            // The timestamp is updated only when the awaited read completes without throwing.
            var readResult = await readTask.ConfigureAwait(false);

            _timeOfPreviousCall = DateTime.UtcNow;

            return readResult;
        }

        /// <summary>
        /// Follows the same pattern as Read and passes itemsToClear to the base Peek.
        /// </summary>
        public override IReadOnlyCollection<T> Peek(int maxCount = 4096, int itemsToClear = 0)
        {
            if (_lock == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            const string methodName = nameof(Peek);
            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterReadLock(methodName);
            _lock.EnterReadLock();
            try
            {
                if (maxCount == 0 || _streamIDs.Count == 0)
                {
                    Consumer.WaitForRegistration();
                    return new List<T>();
                }

                var peekResult = base.Peek(maxCount, itemsToClear);
                
                _timeOfPreviousCall = DateTime.UtcNow;
                
                return peekResult ?? new List<T>();
            }
            finally
            {
                _lock.ExitReadLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitReadLock(methodName);
            }
        }

        /// <summary>
        /// Follows the same lock pattern as ReadAsync: the lock is released before the await.
        /// </summary>
        public override async Task<IReadOnlyCollection<T>> PeekAsync(int maxCount = 4096, int itemsToClear = 0)
        {
            if (_lock == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            const string methodName = nameof(PeekAsync);
            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterReadLock(methodName);
            _lock.EnterReadLock();
            Task<IReadOnlyCollection<T>> peekTask;
            try
            {
                if (maxCount == 0 || _streamIDs.Count == 0)
                {
                    Consumer.WaitForRegistration();
                    return new List<T>();
                }

                peekTask = base.PeekAsync(maxCount, itemsToClear);
            }
            finally
            {
                _lock.ExitReadLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitReadLock(methodName);
            }

            var peekResult = await peekTask.ConfigureAwait(false);
            
            _timeOfPreviousCall = DateTime.UtcNow;
            
            return peekResult;
        }

        /// <summary>
        /// Any result other than Information becomes an exception; a warning throws the single
        /// stream's own status.
        /// </summary>
        public void Remove(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var result = Remove(new[] { stream });
            if (result.Type != PIStatusType.Information)
            {
                if (result.Type == PIStatusType.Warning)
                {
                    throw result.Warnings.Single().Status.ToException();
                }

                throw result.ToException();
            }
        }

        /// <summary>
        /// Removes each known ID from the set and cancels them all in one call. IDs not in the set
        /// are reported with status -15003 at the caller's index, and the result stays null when
        /// every ID was known.
        /// </summary>
        private OperationStatus<Stream> InvokeUnsignupRPC(IReadOnlyList<Stream> streams)
        {
            OperationStatus<Stream> status = null;

            using (var ids = new Int32Array())
            using (var flags = new Int32Array())
            {
                // Example: with [4, 4] and 4 signed up, the second 4 is not an error, but an ID
                // that was never signed up is.
                var unsignedHashSet = new HashSet<int>();
                var streamNotUpdateStatus = new PIStatus(-15003, PIObjectType.Stream);
                for (var i = 0; i < streams.Count; i++)
                {
                    var stream = streams[i];
                    var id = stream.ID;
                    // The set changes before CancelUpdates, so if that call throws, these IDs are
                    // already gone from the set.
                    if (_streamIDs.Remove(id))
                    {
                        ids.Add(id);
                        flags.Add(_databaseFlag);
                        unsignedHashSet.Add(id);
                        continue;
                    }

                    // Repeated IDs of a stream removed above are not errors
                    if (!unsignedHashSet.Contains(id))
                    {
                        if (status == null)
                        {
                            status = new OperationStatus<Stream>(-30000);
                        }

                        status.Add(stream, streamNotUpdateStatus, i);
                    }
                }

                // No server call is made when none of the streams were in the set.
                if (ids.Count > 0)
                {
                    using (var handle = new OperationHandle(Channel, PIObjectType.User, true))
                    {
                        ServiceOperationFactory.Operations.CancelUpdates(handle, Consumer.Producer, Consumer.RegistrationKey, ids, flags);
                        if (handle.Error != null)
                        {
                            throw handle.Error;
                        }
                    }
                }

                return status;
            }
        }

        /// <summary>
        /// Picks how to cancel from the consumer's update manager connection status, then stamps
        /// the call time and runs HandleRecoveryStateErrors after releasing the lock.
        /// </summary>
        public OperationStatus<Stream> Remove(IEnumerable<Stream> streams)
        {
            if (streams == null)
            {
                throw new ArgumentNullException(nameof(streams));
            }

            var list = streams as IReadOnlyList<Stream> ?? streams.ToList();
            var streamNotUpdateStatus = new PIStatus(-15003, PIObjectType.Stream);

            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextEnterWriteLock("Remove");
            _lock.EnterWriteLock();
            try
            {
                Consumer.WaitForRegistration();

                OperationStatus<Stream> status = null;
                // With nothing signed up, every input stream is reported with -15003 and the
                // timestamp is left alone.
                if (_streamIDs.Count == 0)
                {
                    for (var i = 0; i < list.Count; i++)
                    {
                        if (status == null)
                        {
                            status = new OperationStatus<Stream>(-30000);
                        }

                        status.Add(list[i], streamNotUpdateStatus, i);
                    }

                    return status;
                }
                else
                {
                    // Stays Unknown when the server cannot report update manager statistics.
                    var updateManagerStatus = PIUpdateManagerConnectionStatus.Unknown;
                    if (Channel.ServerVersion.SupportPIUpdateManagerStatistics(out _))
                    {
                        // If timed out, return whether the consumer is registered
                        if (IsTimeout)
                        {
                            // Use another connection to retrieve the stats
                            using (var connection = Consumer.GetDirectConnection(Channel.CurrentRole, Channel.OpenTimeout, Channel.OperationTimeout))
                            {
                                // The direct connection is opened only after a timeout; without
                                // one, the consumer counts as Connected.
                                updateManagerStatus = Consumer.GetConnectionStatus(connection);
                            }
                        }
                        else
                        {
                            updateManagerStatus = PIUpdateManagerConnectionStatus.Connected;
                        }
                    }

                    switch (updateManagerStatus)
                    {
                        case PIUpdateManagerConnectionStatus.Connected:
                            status = InvokeUnsignupRPC(list);
                            break;

                        case PIUpdateManagerConnectionStatus.Unknown:
                            // If the online server does not support getting registration status, always reregister consumer before removing updates
                            // Alternatively, if there is a failover, the ID/flag pairs won't match
                            Signup(false);
                            status = InvokeUnsignupRPC(list);
                            break;

                        default:
                            OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextBadState(ToString, updateManagerStatus.ToString);

                            // Set IDs to not updated, and clear IDs for disconnected consumer
                            try
                            {
                                for (var i = 0; i < list.Count; i++)
                                {
                                    var stream = list[i];
                                    if (_streamIDs.Remove(stream.ID))
                                    {
                                        continue;
                                    }

                                    // Only store error for unsigned-ups
                                    if (status == null)
                                    {
                                        status = new OperationStatus<Stream>(-30000);
                                    }

                                    status.Add(stream, streamNotUpdateStatus, i);
                                }

                                // The IDs have already left the set, so the re-signup below covers
                                // only the streams that remain.
                                if (updateManagerStatus == PIUpdateManagerConnectionStatus.NotConnected)
                                {
                                    Consumer.Reregister();
                                    Consumer.WaitForRegistration();
                                }
                                else
                                {
                                    Signup(false);
                                }
                            }
                            catch (PIException exception)
                            {
                                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextResignupFail();
                                if (!ReregisterConsumerWhenFailing(exception))
                                {
                                    throw;
                                }
                            }

                            break;
                    }
                }

                // Reached only when the set was non-empty, including the bad-status branch after a
                // recovery attempt.
                _timeOfPreviousCall = DateTime.UtcNow;
                return status ?? new OperationStatus<Stream>();
            }
            finally
            {
                _lock.ExitWriteLock();
                OSIsoft.PI.Diagnostics.ExecutionTrace.TraceDataUpdateContextExitWriteLock("Remove");
                HandleRecoveryStateErrors();
            }
        }

        /// <summary>
        /// Copies the server's signup list into the set for a reattached persistent consumer and
        /// checks that its database flag matches this context's flag.
        /// </summary>
        private void RetrieveSignupList()
        {
            using (var handle = new OperationHandle(Channel, PIObjectType.User, true))
            {
                Int32Array streamIDs = null;
                Int32Array dbFlags = null;
                try
                {
                    ServiceOperationFactory.Operations.GetConsumerSignups(handle, Consumer.Producer, Consumer.RegistrationKey, out streamIDs, out dbFlags);
                    if (handle.Error != null)
                    {
                        throw handle.Error;
                    }

                    // The IDs are added before the flag check, so they stay in the set even when
                    // the check throws.
                    for (var i = 0; i < streamIDs.Count; i++)
                    {
                        _streamIDs.Add(streamIDs[i]);
                    }

                    // With no flags returned there is nothing to compare against.
                    if (dbFlags.Count == 0)
                    {
                        return;
                    }

                    // Only the first returned flag is compared.
                    var retrievedFlag = dbFlags[0];
                    if (_databaseFlag != retrievedFlag)
                    {
                        // Verify flag with the flag from the signup list, they should not mismatch
                        throw new InvalidOperationException("Filter does not match server record");
                    }

                    _databaseFlag = dbFlags[0];
                }
                finally
                {
                    streamIDs?.Dispose();
                    dbFlags?.Dispose();
                }
            }
        }

        /// <summary>
        /// Calling this again returns early because _lock is null; the lock is disposed before the
        /// base cleanup runs.
        /// </summary>
        internal override void Cleanup(bool isDisconnect)
        {
            if (_lock == null)
            {
                return;
            }

            _lock.Dispose();
            _lock = null;
            base.Cleanup(isDisconnect);
        }
    }
}
