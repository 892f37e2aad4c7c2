namespace OSIsoft.Tau.LogService.Contracts
{
    /// <summary>
    /// Implements an interface for writer class that buffers writes to the Log Service at a specific rate.
    /// </summary>
    public interface IBufferedTelemetryWriter
    {
        /// <summary>
        /// Sets the maximum queue size the writer can accommodate before it starts dropping messages.
        /// </summary>
        uint MaxQueueSize { get; set; }

        /// <summary>
        /// Returns ongoing average number of messaging events (Writes) per second
        /// </summary>  
        double MessagingRate { get; }

        /// <summary>
        /// Sets how long in milliseconds the writer will wait before it batches writes to the service
        /// </summary>
        uint WaitTime { get; set; }

        /// <summary>
        /// Sets how in milliseconds to wait before retrying in the event of data delivery failure
        /// </summary>
        uint RetryInterval { get; set; }

        /// <summary>
        /// Sets the number of times to retry an write operation
        /// </summary>
        uint RetryAttempts { get; set; }

        /// <summary>
        /// Writes to the internal error stream. Other objects can use this to write to the error stream.
        /// </summary>
        /// <param name="message">The error message to write to stream.</param>
        void InternalError(dynamic message);

        /// <summary>
        /// Writes the supplied payload to the Log Service.
        /// </summary>
        /// <param name="payload">The payload to write</param>
        void Write(dynamic payload);
    }
}
