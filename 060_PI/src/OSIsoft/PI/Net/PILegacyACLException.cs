using System;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents an error from accessing ACLs on a legacy server.
    /// </summary>
    [Serializable] // http://msdn2.microsoft.com/en-us/library/ms229064.aspx
    public class PILegacyACLException : PIException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PILegacyACLException"/> class with its message property
        /// initialized to the specified value.
        /// </summary>
        /// <param name="message">Message text.</param>
        public PILegacyACLException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PILegacyACLException"/> class with its message and
        /// inner exception properties initialized to the specified values.
        /// </summary>
        /// <param name="message">Message text.</param>
        /// <param name="inner">Inner exception.</param>
        public PILegacyACLException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PILegacyACLException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PILegacyACLException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
