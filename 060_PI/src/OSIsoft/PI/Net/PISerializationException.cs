using System;
using System.Linq;
using System.Runtime.Serialization;
 
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The exception that is thrown when an event cannot be deserialized.
    /// </summary>
    [Serializable]
    public class PISerializationException : PIException
    {
        /// <summary> 
        /// Initializes a new instance of the <see cref="PISerializationException"/> class using the specified serialization data and context.
        /// </summary>
        /// <param name="info">
        /// The object that holds the serialized object data about the exception being thrown.
        /// </param>
        /// <param name="context">
        /// The contextual information about the source or destination.
        /// </param>
        /// <seealso cref="System.Runtime.Serialization.SerializationInfo"/>
        /// <seealso cref="System.Runtime.Serialization.StreamingContext"/>
        protected PISerializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary> 
        /// Initializes a new instance of <see cref="PISerializationException"/> class with a specified error message.
        /// </summary>
        internal PISerializationException()
            : base("Failed to read event from storage")
        {
        }
    }
}
