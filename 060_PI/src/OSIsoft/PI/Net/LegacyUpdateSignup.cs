/*
 * Signup strategy that sends stream IDs with the legacy flag. As a struct it keeps a reference to
 * the context's ID set, so copies still read and add to that same set through NeedProcess and
 * UpdateSignupList. Error handling depends on whether the server version reports IsPre375.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    internal struct LegacyUpdateSignup : IUpdateSignup
    {
        private readonly ushort _flag;
        private readonly ISet<int> _streamIDs;

        public LegacyUpdateSignup(ISet<int> streamIDs, ushort flag)
        {
            _streamIDs = streamIDs;
            _flag = flag;
        }

        public void Invoke(OperationHandle handle, UpdateConsumer consumer, Int32Array streamIDs, Int32Array databaseFlags, out Int32Array errors)
        {
            var version = handle.Channel.ServerVersion;
            // This overload returns no per-ID errors, so success yields an empty array and any
            // warning is thrown as one PIException because the failing IDs cannot be identified.
            if (version.IsPre375())
            {
                ServiceOperationFactory.Operations.UpdateSignup(
                    handle: handle,
                    producer: consumer.Producer,
                    registration: consumer.RegistrationKey,
                    qualifier: streamIDs,
                    databaseFlags: databaseFlags,
                    flag: _flag);

                switch (handle.Status.Type)
                {
                    case PIStatusType.Information:
                        errors = new Int32Array();
                        return;

                    case PIStatusType.Warning:
                        throw new PIException("At least one update signup failure occurred");

                    default:
                        throw handle.Error;
                }
            }

            ServiceOperationFactory.Operations.UpdateSignup(
                handle: handle,
                producer: consumer.Producer,
                registration: consumer.RegistrationKey,
                qualifier: streamIDs,
                databaseFlags: databaseFlags,
                flag: _flag,
                errors: out errors);

            // errors is disposed here before the handle's error is thrown.
            if (handle.Error != null)
            {
                errors.Dispose();
                throw handle.Error;
            }
        }

        /// <summary>
        /// Returns true only for IDs not yet in the shared set.
        /// </summary>
        public bool NeedProcess(int streamID)
        {
            return !_streamIDs.Contains(streamID);
        }

        public void UpdateSignupList(int streamID)
        {
            _streamIDs.Add(streamID);
        }
    }
}
