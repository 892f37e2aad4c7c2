/*
 * Signs an update consumer up for streams through ServiceOperationFactory and keeps any initial
 * events returned. It also tracks stream IDs already signed up, so that NeedProcess can tell
 * callers which streams still need handling. InitialEvents stays null until an Invoke succeeds.
 */
using OSIsoft.PI.Net.ServiceOperations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    internal sealed class UpdateSignup : IUpdateSignup
    {
        private IReadOnlyList<ReadEvents> _initialEvents;
        private readonly bool _returnInitialEvents;
        private readonly ISet<int> _streamIDs;

        public UpdateSignup(ISet<int> streamIDs, bool returnInitialEvents)
        {
            _streamIDs = streamIDs;
            _returnInitialEvents = returnInitialEvents;
        }

        public IReadOnlyCollection<ReadEvents> InitialEvents
        {
            get
            {
                return _initialEvents;
            }
        }

        public void Invoke(OperationHandle handle, UpdateConsumer consumer, Int32Array streamIDs, Int32Array databaseFlags, out Int32Array errors)
        {
            using (var inOptions = new VariantTable())
            {
                inOptions.Add("bInitEv", _returnInitialEvents);
                BlobArray outEvents;
                ServiceOperationFactory.Operations.UpdateSignup(handle, consumer.Producer, consumer.ConsumerID, streamIDs, databaseFlags, inOptions, out errors, out outEvents);

                // On failure, both out arrays are disposed before rethrowing. errors is set to
                // null so the caller never receives a disposed array, and _initialEvents keeps its
                // previous value.
                if (handle.Error != null)
                {
                    errors.Dispose();
                    errors = null;
                    outEvents.Dispose();
                    throw handle.Error;
                }

                // The events are converted while outEvents is still alive. errors goes to the
                // caller undisposed.
                _initialEvents = ReadEvents.CreateFromBlobArray(outEvents, streamIDs, errors);
                outEvents.Dispose();
            }
        }

        public void UpdateSignupList(int streamID)
        {
            _streamIDs.Add(streamID);
        }

        public bool NeedProcess(int streamID)
        {
            return !_streamIDs.Contains(streamID);
        }
    }
}
