namespace OSIsoft.AN.Service
{
    /// <summary>
    /// The interface to make manager to PI connections
    /// </summary>
    public interface IPISystemConnection
    {
        /// <summary>
        /// Tries to connect to the PI System.
        /// </summary>
        /// <returns>The connection info if the connection was successful, null otherwise.</returns>
        PISystemConnectionInfo TryConnect();
    }
}
