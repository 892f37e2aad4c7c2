namespace SetupDialogs
{
    using System;

    /// <summary>
    /// Defines the messages that need to be sent to users to explain the reason why the next button has
    /// been disabled. This might due to insufficient resources or permissions
    /// in order to proceed with the installation.
    /// </summary>
    [Serializable]
    public class NextButtonVerificationException : Exception
    {
        /// <summary>
        /// Carries only a message; no inner exception or extra data is kept.
        /// </summary>
        public NextButtonVerificationException(string message) : base(message)
        {
        }
    }
}
