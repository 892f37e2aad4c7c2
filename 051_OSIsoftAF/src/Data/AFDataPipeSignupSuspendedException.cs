using System;
using System.Runtime.Serialization;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// The exception that is thrown when attempting to add a new subscription while all previous subscriptions are still being cleaned up.
    /// </summary>
    [Serializable]
    public class AFDataPipeSignupSuspendedException : Exception, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the AFDataPipeSignupSuspendedException class.
        /// </summary>
        public AFDataPipeSignupSuspendedException()
            : base()
        {
        }


        /// <summary>
        /// Initializes a new instance of the AFDataPipeSignupSuspendedException class.
        /// </summary>
        /// <param name="message">Exception message</param>
        public AFDataPipeSignupSuspendedException(String message)
            : base(message)
        {
        }


        /// <summary>
        /// Initializes a new instance of the AFDataPipeSignupSuspendedException class.
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">The inner exception</param>
        public AFDataPipeSignupSuspendedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }


        /// <summary>
        /// Initializes a new instance of the AFDataPipeSignupSuspendedException class.
        /// Used for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected AFDataPipeSignupSuspendedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
