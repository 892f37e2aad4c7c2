using JetBrains.Annotations;
using OSIsoft.PI.Diagnostics;

// ReSharper disable once CheckNamespace
namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Turns a server status into an exception carrying context from the operation handle.
    /// </summary>
    internal static class PIStatusExtensions
    {
        [NotNull]
        public static PIException ToException(this PIStatus status, OperationHandle handle)
        {
            var exception = status.ToException();

            //If a channel wasn't specified, there is not much we can do here.
            //No channel means that this is an operation that doesn't use the wire.
            var channel = handle.Channel;
            if (channel == null)
            {
                // Without a channel, a connection error is reported as a NetManager error, so
                // callers never see a connection exception for work that does not use the wire.
                if (exception is PIConnectionException)
                {
                    // NetManager uses connection exception to indicate the channel it connected is busy. 
                    // All client facing API methods should not emit this exception.
                    exception = new PINetManagerException { StatusCode = exception.StatusCode };
                }
                return exception;
            }

            var connection = channel.Connection;
            // These casts assume status.ToException produces the matching exception type for each
            // status type; a mismatch throws InvalidCastException.
            switch (status.Type)
            {
                case PIStatusType.Disconnected:
                    var connectionException = (PIConnectionException)exception;
                    connectionException.ConfigurationName = connection.Configuration.Name;
                    connectionException.CurrentRole = connection.CurrentRole;
                    break;
                case PIStatusType.Timeout:
                    var timeoutException = (PITimeoutException)exception;
                    timeoutException.OperationName = handle.TraceContext.Key;
                    break;
                case PIStatusType.SecurityError:
                    var securityException = (PISecurityException)exception;
                    securityException.Identity = connection.Identity;
                    break;
            }

            return exception;
        }
    }
}
