using System;

namespace OSIsoft.PINotifications.WebService
{
    /// <summary>
    /// A web service could not be reached, described or called as configured.
    /// </summary>
    [Serializable]
    public class WebServiceException : Exception
    {
        public WebServiceException(string message) : base(message)
        {
        }

        public WebServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected WebServiceException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
