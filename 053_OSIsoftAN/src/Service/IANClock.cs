namespace OSIsoft.AN.Service
{
    using System;

    /// <summary>
    /// One can use this interface to access now to avoid the coupling to DateTime.
    /// </summary>
    internal interface IANClock
    {
        /// <summary>
        /// Gets the current date and time.
        /// </summary>
        DateTime Now { get; }
    }
}
