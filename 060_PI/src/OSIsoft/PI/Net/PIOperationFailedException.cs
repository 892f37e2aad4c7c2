using System;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// This exception indicates that an operation in the PI subsystem failed for any number of possible reasons.
    /// </summary>
    [Serializable] // http://msdn2.microsoft.com/en-us/library/ms229064.aspx
    public class PIOperationFailedException : PIException
    {
        #region Constructors

        /// <summary>
        /// Internal, so only this assembly raises this exception; other code can catch it but not
        /// create it. No default text exists, so the caller's message alone says what failed.
        /// </summary>
        internal PIOperationFailedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying cause as the inner exception alongside the caller's message.
        /// </summary>
        internal PIOperationFailedException(string message, Exception innerEx)
            : base(message, innerEx)
        {
        }

        // Deserialization constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PIOperationFailedException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PIOperationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion
    }
}
