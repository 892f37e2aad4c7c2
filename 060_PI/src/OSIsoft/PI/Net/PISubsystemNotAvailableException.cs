using System;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This exception indicates that the requested subsystem is not configured for the system.
    /// </summary>
    [Serializable] // http://msdn2.microsoft.com/en-us/library/ms229064.aspx
    public class PISubsystemNotAvailableException : PIException
    {
        #region Constructors

        /// <summary>
        /// Internal, so only this assembly raises this exception; other code can catch it but not
        /// create it. No default text exists, so the caller's message is the only description.
        /// </summary>
        internal PISubsystemNotAvailableException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying cause as the inner exception alongside the caller's message.
        /// </summary>
        internal PISubsystemNotAvailableException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }

        // Deserialization constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PISubsystemNotAvailableException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PISubsystemNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
