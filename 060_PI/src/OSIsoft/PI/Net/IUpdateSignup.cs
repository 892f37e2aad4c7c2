using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a signup of a consumer for updates on a set of streams.
    /// </summary>
    internal interface IUpdateSignup
    {
        /// <summary>
        /// Performs the signup for the specified streams.
        /// </summary>
        /// <param name="handle">The handle of the operation.</param>
        /// <param name="consumer">The consumer of the updates.</param>
        /// <param name="streamIDs">The IDs of the streams.</param>
        /// <param name="databaseFlags">The database flags of the streams.</param>
        /// <param name="errors">The error codes for each stream.</param>
        void Invoke(OperationHandle handle, UpdateConsumer consumer, Int32Array streamIDs, Int32Array databaseFlags, out Int32Array errors);

        /// <summary>
        /// Updates the signup list for the specified stream.
        /// </summary>
        /// <param name="streamID">The ID of the stream.</param>
        void UpdateSignupList(Int32 streamID);

        /// <summary>
        /// Determines whether the specified stream needs to be processed.
        /// </summary>
        /// <param name="streamID">The ID of the stream.</param>
        /// <returns>True if the stream needs to be processed, false otherwise.</returns>
        Boolean NeedProcess(Int32 streamID);
    }
}
