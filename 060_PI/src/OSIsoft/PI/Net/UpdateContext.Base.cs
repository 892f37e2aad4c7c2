using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A subscription to the updates of one producer of the update manager (point or digital
    /// set changes, snapshot or archive events). The consumer is registered on the server when the
    /// context is made; <see cref="Read"/> takes the updates the server queued since the last read.
    /// </summary>
    /// <typeparam name="T">What a read returns, made from the server's update collection.</typeparam>
    public class UpdateContext<T> : IDisposable
    {
        private readonly Func<UpdateCollection, T> _convert;
        private readonly ConcurrentQueue<Exception> _recoveryErrors = new ConcurrentQueue<Exception>();
        private DateTime _lastSuccessfulRead = DateTime.UtcNow;
        private bool _disposed;

        internal UpdateContext(ClientChannel channel, TimeSpan timeout, UpdateProducer producer,
            Func<UpdateCollection, T> convert, bool isPersistent, Guid contextUid)
        {
            Channel = channel ?? throw new ArgumentNullException(nameof(channel));
            _convert = convert;
            Consumer = new UpdateConsumer(channel, timeout, UpdateProducerInfo.GetProducerInfo(producer), isPersistent, contextUid);
            Consumer.RecoveredFromBadState += OnRecoveredFromBadState;
        }

        public ClientChannel Channel { get; }

        public bool Connected => Consumer.Connected;

        /// <summary>
        /// Raised when updates were lost, as when the consumer had to register again on another
        /// member of a collective.
        /// </summary>
        public event EventHandler<LostUpdateDataEventArgs> LostData;

        internal UpdateConsumer Consumer { get; }

        /// <summary>
        /// Signs the consumer up for the producer's updates.
        /// </summary>
        /// <param name="waitForRegistration">Waits first until the consumer is registered.</param>
        public void Signup(bool waitForRegistration)
        {
            if (waitForRegistration)
            {
                Consumer.WaitForRegistration();
            }
            Signup(Channel);
        }

        /// <summary>
        /// The sign-up itself: a table producer (points, digital sets) sends every change of its
        /// table, so the consumer signs up for all of them.
        /// </summary>
        internal virtual void Signup(ClientChannel channel)
        {
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.UpdateSignup(handle, Consumer.Producer, Consumer.RegistrationKey, 0, 0, 0);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// The updates queued since the last read (at most <paramref name="maxCount"/>); they are
        /// removed from the server's queue.
        /// </summary>
        public virtual T Read(int maxCount = 4096)
        {
            return GetUpdates(maxCount, null);
        }

        public virtual Task<T> ReadAsync(int maxCount = 4096)
        {
            return Task.Run(() => Read(maxCount));
        }

        /// <summary>
        /// The queued updates, left in the queue; <paramref name="itemsToClear"/> updates of an
        /// earlier peek are removed first.
        /// </summary>
        public virtual T Peek(int maxCount = 4096, int itemsToClear = 0)
        {
            return GetUpdates(maxCount, itemsToClear);
        }

        public virtual Task<T> PeekAsync(int maxCount = 4096, int itemsToClear = 0)
        {
            return Task.Run(() => Peek(maxCount, itemsToClear));
        }

        private T GetUpdates(int maxCount, int? itemsToClear)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            Consumer.WaitForRegistration();
            HandleRecoveryStateErrors();
            bool retried = false;
            while (true)
            {
                using (var handle = new OperationHandle(Channel, PIObjectType.User, true))
                {
                    UpdateCollection updates;
                    if (itemsToClear == null)
                    {
                        ServiceOperationFactory.Operations.GetUpdates(handle, Consumer.Producer, Consumer.RegistrationKey, true, maxCount, out updates);
                    }
                    else
                    {
                        ServiceOperationFactory.Operations.GetUpdates(handle, Consumer.Producer, Consumer.RegistrationKey, false, maxCount, itemsToClear.Value, out updates);
                    }

                    var failure = handle.Error as PIException;
                    if (handle.Error == null)
                    {
                        _lastSuccessfulRead = DateTime.UtcNow;
                        return _convert(updates);
                    }

                    updates?.Dispose();
                    if (retried || failure == null || !ReregisterConsumer(failure))
                    {
                        throw handle.Error;
                    }
                    retried = true;
                }
            }
        }

        /// <summary>
        /// Recovers the consumer after a failed call: when the server lost the consumer's sign-ups,
        /// they are sent again; when it lost the consumer, it is registered and signed up again and
        /// <see cref="LostData"/> is raised. Returns false when the failure is of another kind.
        /// </summary>
        internal bool ReregisterConsumer(PIException failure)
        {
            var status = new PIStatus(failure.StatusCode, PIObjectType.Unknown);
            switch (status.GetUpdateConsumerState())
            {
                case UpdateConsumerState.Destroyed:
                    Signup(Channel);
                    return true;

                case UpdateConsumerState.Invalid:
                case UpdateConsumerState.Disconnected:
                    Consumer.Reregister();
                    Consumer.WaitForRegistration();
                    Signup(Channel);
                    LostData?.Invoke(this, new LostUpdateDataEventArgs(_lastSuccessfulRead, (LostUpdateDataReason)failure.StatusCode));
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Throws the first error met while the consumer recovered in the background.
        /// </summary>
        internal void HandleRecoveryStateErrors()
        {
            if (_recoveryErrors.TryDequeue(out var error))
            {
                throw error;
            }
        }

        private void OnRecoveredFromBadState(object sender, RecoveredFromBadStateEventArgs args)
        {
            try
            {
                Signup(args.Channel);
                if (args.Failover)
                {
                    LostData?.Invoke(this, new LostUpdateDataEventArgs(_lastSuccessfulRead, LostUpdateDataReason.Failover));
                }
            }
            catch (Exception error)
            {
                _recoveryErrors.Enqueue(error);
            }
        }

        /// <summary>
        /// Releases the consumer; <paramref name="isDisconnect"/> keeps a persistent consumer on
        /// the server.
        /// </summary>
        internal virtual void Cleanup(bool isDisconnect)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            Consumer.RecoveredFromBadState -= OnRecoveredFromBadState;
            if (isDisconnect)
            {
                Consumer.Disconnect();
            }
            else
            {
                Consumer.Dispose();
            }
        }

        /// <summary>
        /// Keeps a persistent consumer on the server, so a later context can take it up again.
        /// </summary>
        public void Disconnect()
        {
            Cleanup(true);
        }

        public void Dispose()
        {
            Cleanup(false);
            GC.SuppressFinalize(this);
        }
    }
}
