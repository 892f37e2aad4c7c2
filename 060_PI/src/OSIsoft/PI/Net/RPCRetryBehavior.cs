using ERRORS = OSIsoft.PI.Resources.Localizable;

namespace OSIsoft.PI.Net
{
    using Configuration;
    using Diagnostics;

    /// <summary>
    /// Represents the "RPC Retry" binding behavior where the connection is reestablished
    /// synchronously and the interrupted RPC is reinvoked once reconnected.
    /// </summary>
    public sealed class RPCRetryBehavior : ReconnectBehavior
    {
        /// <summary>
        /// The caller waits for the reconnect, which allows the interrupted call to be re-sent on
        /// the restored connection.
        /// </summary>
        internal override bool ReconnectSynchronously
        {
            get { return true; }
        }

        internal override bool ReinvokeRPCWhenReconnected
        {
            get { return true; }
        }
    }
}
