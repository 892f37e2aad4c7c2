using System;

namespace OSIsoft.AN
{
    /// <summary>
    ///     Interface for a thread within the analysis service 
    /// </summary>
    internal interface IANServiceThread : IDisposable
    {
        /// <summary>
        ///     Gets a value indicating whether the service thread is running.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        ///     Starts the service thread.
        /// </summary>
        void Start();

        /// <summary>
        ///     Stops the service thread.
        /// </summary>
        void Stop(bool waitForFullStop);

        /// <summary>
        ///     Blocks until the next cycle of the service.
        /// </summary>
        void WaitForOneCycle();
    }
}
