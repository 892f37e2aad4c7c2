using System;

namespace OSIsoft.PI.Diagnostics
{
    /// <summary>
    /// This class is intended to be used by the OSIsoft.PI assembly for tracing purposes
    /// </summary>
    internal class PITrace : IPITrace
    {
        /// <summary>
        /// Constructor. Makes sure the static trace provider instance is initialized.
        /// </summary>
        public PITrace()
        {
            // Reading the static field forces the provider type's static initialization, so the
            // shared trace instance exists before any trace call is made.
            EventProviderVersionTwo create = PITraceProvider.m_provider;
        }

        #region IPITrace Members

        public bool Trace(string category, string methodName, string message)
        {
            return PITraceProvider.Trace(category, methodName, message);
        }

        public bool TraceAssert(string methodName, string message)
        {
            return PITraceProvider.TraceAssert(methodName, message);
        }

        public bool TraceConnectionResponse(string hostName, int port, string credential, string principal, OSIsoft.PI.Diagnostics.IStatus status)
        {
            // Only an error response records the credential that was tried; any other severity
            // records just the principal name, formatted as "Principal: name".
            string principalCredential = status.Severity == TraceSeverity.Error ? credential : (string.Format("Principal: {0}", principal));
            // The combined credential or principal string is passed on in place of the separate
            // credential and principal values.
            return PITraceProvider.TraceConnectionResponse(hostName, port, principalCredential, status);
        }

        public bool TraceConnectionRequest(string hostName, int port, string protocol, string message)
        {
            return PITraceProvider.TraceConnectionRequest(hostName, port, protocol, message);
        }

        public bool TraceConnectionDetails(string methodName, string message, int sessionId, int contextId)
        {
            return PITraceProvider.TraceConnectionDetails(methodName, message, sessionId, contextId);
        }

        public bool TraceDirectoryProviderException(Exception ex)
        {
            return PITraceProvider.TraceDirectoryProviderException(ex);
        }

        public bool TraceDisconnectionResponse(string hostName, int port, string userName, OSIsoft.PI.Diagnostics.IStatus status)
        {
            return PITraceProvider.TraceDisconnectionResponse(hostName, port, userName, status);
        }

        public bool TraceDisconnectionRequest(string hostName, int port, string userName, string message)
        {
            return PITraceProvider.TraceDisconnectionRequest(hostName, port, userName, message);
        }

        /// <summary>
        /// The handle and status reach the provider in the opposite order from this method's
        /// parameters.
        /// </summary>
        public bool TraceOperationResponse(OSIsoft.PI.Diagnostics.ITraceContext context, string serverName, string userName, ushort handle, OSIsoft.PI.Diagnostics.IStatus status)
        {
            return PITraceProvider.TraceOperationResponse(context, serverName, userName, status, handle);
        }

        public bool TraceOperationRequest(OSIsoft.PI.Diagnostics.ITraceContext context, string serverName, string userName, ushort handle)
        {
            return PITraceProvider.TraceOperationRequest(context, serverName, userName, handle);
        }

        public bool TracePINetException(Exception ex)
        {
            return PITraceProvider.TracePINetException(ex);
        }

        public bool TracePINetWarning(string methodName, string message)
        {
            return PITraceProvider.TracePINetWarning(methodName, message);
        }

        public bool TracePISDKRegExecutionResponse(string methodName, string message)
        {
            return PITraceProvider.TracePISDKRegExecutionResponse(methodName, message);
        }

        public bool TracePISDKRegExecutionRequest(string methodName, string message)
        {
            return PITraceProvider.TracePISDKRegExecutionRequest(methodName, message);
        }

        public bool TraceBufferRegistrationResponse(string bufferID, OSIsoft.PI.Diagnostics.IStatus status)
        {
            return PITraceProvider.TraceBufferRegistrationResponse(bufferID, status);
        }

        public bool TraceBufferRegistrationRequest(string bufferID, string message)
        {
            return PITraceProvider.TraceBufferRegistrationRequest(bufferID, message);
        }

        public bool TraceBufferUnregistrationResponse(string bufferID, OSIsoft.PI.Diagnostics.IStatus status)
        {
            return PITraceProvider.TraceBufferUnregistrationResponse(bufferID, status);
        }

        public bool TraceBufferUnregistrationRequest(string bufferID, string message)
        {
            return PITraceProvider.TraceBufferUnregistrationRequest(bufferID, message);
        }

        /// <summary>
        /// This overload takes an exception and routes it to the registry operation response trace,
        /// not to the message-based execution response trace.
        /// </summary>
        public bool TracePISDKRegExecutionResponse(string methodName, Exception ex)
        {
            return PITraceProvider.TracePISDKRegOperationResponse(methodName, ex);
        }

        /// <summary>
        /// Reads the enabled state from the shared provider instance that the constructor made sure
        /// exists.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return PITraceProvider.m_provider.IsEnabled();
            }
        }

        /// <summary>
        /// Trace attempt to enter function protected by a lock.
        /// </summary>
        /// <param name="category">Trace category name.</param>
        /// <param name="methodName">Name of the method about to enter the lock.</param>
        /// <param name="lockName">Lock name of the hold and object.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceEnterLock(string category, string methodName, string lockName)
        {
            return PITraceProvider.TraceEnterLock(category, methodName, lockName);
        }

        /// <summary>
        /// Traces exit from a function protected by a lock.
        /// </summary>
        /// <param name="category">Trace category name.</param>
        /// <param name="methodName">Name of the method about to exit the lock.</param>
        /// <param name="lockName">Lock name of the hold and object.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceExitLock(string category, string methodName, string lockName)
        {
            return PITraceProvider.TraceExitLock(category, methodName, lockName);
        }

        /// <summary>
        /// Traces the entry to the session preshutdown broadcast start event handler.
        /// </summary>
        /// <param name="sessionID">Session id for the handler execution.</param>
        /// <param name="appDomainName">Appdomain name for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceSessionPreshutdownBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceSessionPreshutdownBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Traces the entry to the session preshutdown broadcast finish event handler.
        /// </summary>
        /// <param name="sessionID">Session id for the handler execution.</param>
        /// <param name="appDomainName">Appdomain name for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceSessionPreshutdownBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceSessionPreshutdownBroadcastFinishEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Traces the entry to the collective availability broadcast start event handler.
        /// </summary>
        /// <param name="sessionID">Session ID for the handler execution.</param>
        /// <param name="appDomainName">Application domain string for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceCollectiveAvailabilityBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceCollectiveAvailabilityBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Traces the entry to the collective availability broadcast finish event handler.
        /// </summary>
        /// <param name="sessionID">Session ID for the handler execution.</param>
        /// <param name="appDomainName">Application domain string for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceCollectiveAvailabilityBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceCollectiveAvailabilityBroadcastFinishEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Traces the entry to the collective structure broadcast start event handler.
        /// </summary>
        /// <param name="sessionID">Session ID for the handler execution.</param>
        /// <param name="appDomainName">Application domain string for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceCollectiveStructureBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceCollectiveStructureBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Traces the entry to the collective structure broadcast finish event handler.
        /// </summary>
        /// <param name="sessionID">Session ID for the handler execution.</param>
        /// <param name="appDomainName">Application domain string for the handler execution.</param>
        /// <returns>Boolean success flag.</returns>
        public bool TraceCollectiveStructureBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            return PITraceProvider.TraceCollectiveStructureBroadcastFinishEventHandler(sessionID, appDomainName);
        }
        #endregion
    }
}
