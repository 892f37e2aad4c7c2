using System;
using OSIsoft.PINotifications.Client;

namespace OSIsoft.PINotifications.Common
{
    /// <summary>
    /// The notification service could not be reached or the user could not be authenticated to it.
    /// </summary>
    [Serializable]
    public class ConnectionErrorException : Exception
    {
        public ConnectionErrorException() : base(LocalizedResources.E_ConnectionErrorExceptionMessage)
        {
        }

        public ConnectionErrorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConnectionErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
