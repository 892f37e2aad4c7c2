namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The commands that can be issued to PI buffer subsystem
    /// </summary>
    public enum BufferControlCommand
    {
        /// <summary>
        /// Command to start buffering
        /// </summary>
        StartBuffering = 1,

        /// <summary>
        /// Command to stop buffering
        /// </summary>
        StopBuffering = 2,

        /// <summary>
        /// Dismount the buffer queues
        /// </summary>
        DismountBufferQueue = 3,

        /// <summary>
        /// The names the buffering manager uses.
        /// </summary>
        Go = StartBuffering,
        Stop = StopBuffering,
        Dismount = DismountBufferQueue
    }
}
