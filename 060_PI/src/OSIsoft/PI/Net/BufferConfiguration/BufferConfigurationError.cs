/*
 * Holds one buffering configuration error: a status paired with its message text, both fixed at
 * construction.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    public class BufferConfigurationError : IPIBufferError
    {
        internal BufferConfigurationError(PIStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public PIStatus Status { get; }

        public string Message { get; }
    }
}
