using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Top level object to help find system buffer for given producer, and allow developers to specify event-degrouping and
    /// stream-checking functions to further accelerate filtering.
    /// </summary>
    internal sealed class UpdateSignup<T> : IUpdateSignup
    {
        /// <summary>
        /// Get the initial events of the signed up streams.
        /// </summary>
        public IEnumerable<T> InitialEvents { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        public UpdateSignup(ISet<int> streamIDs, IEventFactory<T> marshaler)
        {
            _streamIDs = streamIDs;
            _marshaler = marshaler;
        }

        /// <summary>
        /// Signup streams with update system
        /// </summary>
        public void Invoke(OperationHandle handle, UpdateConsumer consumer, Int32Array streamIDs, Int32Array databaseFlags, out Int32Array errors)
        {
            using (var vart = new VariantTable())
            {
                // A null marshaler means the caller does not want initial events, and the server
                // is told not to send them.
                bool needInitialEvents = _marshaler != null;
                vart.Add("bInitEv", needInitialEvents);

                BlobArray initialEvents;
                ServiceOperations.ServiceOperationFactory.Operations.UpdateSignup(handle, consumer.Producer, consumer.RegistrationKey, streamIDs, databaseFlags, vart, out errors, out initialEvents);

                try
                {
                    // On error the errors array is freed and the out parameter set to null, so the
                    // caller never gets a disposed array.
                    if (handle.Error != null)
                    {
                        errors.Dispose();
                        errors = null;
                        throw handle.Error;
                    }

                    // UpdateInitialEvents takes ownership of streamIDs, errors and the events
                    // blob; the caller's wrappers are left empty.
                    InitialEvents = needInitialEvents
                        ? new UpdateInitialEvents<T>(handle.Channel, streamIDs,
                            errors, initialEvents, _marshaler)
                        : null;

                }
                finally
                {
                    // Always runs; after a successful transfer this wrapper owns nothing, so
                    // disposing it does not free the events.
                    initialEvents.Dispose(); // clean up ASAP.
                }
            }
        }

        public void UpdateSignupList(int streamID)
        {
            _streamIDs.Add(streamID);
        }

        public bool NeedProcess(int streamID)
        {
            // True only for streams not yet in the signup set, so streams already signed up are
            // skipped.
            return !_streamIDs.Contains(streamID);
        }

        private readonly IEventFactory<T> _marshaler;
        private readonly ISet<int> _streamIDs;
    }
}
