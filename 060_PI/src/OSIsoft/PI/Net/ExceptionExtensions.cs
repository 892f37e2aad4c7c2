using JetBrains.Annotations;
using System;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Classifies exceptions so that retry loops can decide whether trying again may succeed.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Indicates whether the exception warrants a retry.
        /// When true, the exception is a result of a transient error caused by the current execution block of the service
        /// operation, such as database lock.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>True if the exception is retryable, false if not; null if unknown</returns>
        [CanBeNull]
        public static bool? IsRetryable([NotNull]this Exception exception)
        {
            switch (exception)
            {
                // Argument, configuration, security and state errors repeat unchanged on retry.
                case PIArgumentException _:
                case PIConfigurationException _:
                case PIInvalidObjectException _:
                case PIObjectNotFoundException _:
                case PIArchiveReprocessException _:
                case PILegacyACLException _:
                case PINetManagerException _:
                case PISecurityException _:
                case PISubsystemNotAvailableException _:
                case PIAuthenticationException _:
                case ArgumentException _:
                case ObjectDisposedException _:
                case InvalidOperationException _:
                    return false;
                // Connection, timeout, failed-operation and buffer-offline errors count as
                // transient.
                case PIConnectionException _:
                case PITimeoutException _:
                case PIOperationFailedException _:
                case PIBufferOfflineException _:
                    return true;
                // An aggregate is retryable only if every inner exception is surely retryable; a
                // null or false inner result makes it false, and an empty aggregate gives true.
                case AggregateException aggregate:
                    return
                        aggregate.InnerExceptions
                            .Select(innerException => innerException.IsRetryable())
                            .All(retryable => retryable == true);
                // This case follows the specific PI types, so only PI exceptions not listed above
                // give null; the order of the cases matters.
                case PIException _:
                    // It is of exception type that we do not handle
                    return null;
                default:
                    return false;
            }
        }
    }
}
