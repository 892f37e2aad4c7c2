namespace OSIsoft.SMT.Buffering.Configuration
{
    /// <summary>
    /// Constants shared by the buffering configuration classes.
    /// </summary>
    internal static class Const
    {
        /// <summary>
        /// Default PI Server port, used when PIClient.ini has no [TCP/IP] PORT.
        /// </summary>
        public const int RPC_PORT = 5450;
    }
}
