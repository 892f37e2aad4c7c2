/*
 * Declares the tracing contract the connection layer writes to, with one method per traced event:
 * messages and assertions, connection and disconnection requests and responses, operations, buffer
 * registration, lock entry and exit, and session and collective broadcasts. Outcomes arrive as
 * IStatus, whose Severity is a TraceSeverity, and operations carry an ITraceContext giving their
 * OperationType and key.
 */
using System;

namespace OSIsoft.PI.Diagnostics
{
    /// <summary>
    /// Tracing facility used by the connection layer.
    /// </summary>
    internal interface IPITrace
    {
        /// <summary>
        /// Indicates whether tracing is enabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Every member returns bool; what that value means is left to the implementing class.
        /// </summary>
        bool Trace(string category, string methodName, string message);

        bool TraceAssert(string methodName, string message);

        bool TraceConnectionRequest(string hostName, int port, string protocol, string message);

        /// <summary>
        /// Response methods take the IStatus of the outcome instead of a message, so an
        /// implementation can read its severity.
        /// </summary>
        bool TraceConnectionResponse(string hostName, int port, string credential, string principal, IStatus status);

        bool TraceConnectionDetails(string methodName, string message, int sessionId, int contextId);

        bool TraceDirectoryProviderException(Exception ex);

        bool TraceDisconnectionResponse(string hostName, int port, string principal, IStatus status);

        bool TraceDisconnectionRequest(string hostName, int port, string principal, string message);

        /// <summary>
        /// Operation request and response take the same context, server, user and handle; only the
        /// response adds an IStatus.
        /// </summary>
        bool TraceOperationRequest(ITraceContext context, string serverName, string userName, ushort handle);

        bool TraceOperationResponse(ITraceContext context, string serverName, string userName, ushort handle, IStatus status);

        bool TracePINetException(Exception ex);

        bool TracePINetWarning(string methodName, string message);

        bool TracePISDKRegExecutionResponse(string methodName, string message);

        /// <summary>
        /// Same as the string overload, but takes an Exception in place of the message.
        /// </summary>
        bool TracePISDKRegExecutionResponse(string methodName, Exception ex);

        bool TracePISDKRegExecutionRequest(string methodName, string message);

        bool TraceBufferRegistrationResponse(string bufferID, IStatus status);

        bool TraceBufferRegistrationRequest(string bufferID, string message);

        bool TraceBufferUnregistrationResponse(string bufferID, IStatus status);

        bool TraceBufferUnregistrationRequest(string bufferID, string message);

        bool TraceEnterLock(string category, string methodName, string lockName);

        bool TraceExitLock(string category, string methodName, string lockName);

        /// <summary>
        /// Each broadcast kind has a start and a finish method, both keyed by session ID and
        /// application domain name.
        /// </summary>
        bool TraceSessionPreshutdownBroadcastStartEventHandler(int sessionID, string appDomainName);

        bool TraceSessionPreshutdownBroadcastFinishEventHandler(int sessionID, string appDomainName);

        bool TraceCollectiveAvailabilityBroadcastStartEventHandler(int sessionID, string appDomainName);

        bool TraceCollectiveAvailabilityBroadcastFinishEventHandler(int sessionID, string appDomainName);

        bool TraceCollectiveStructureBroadcastStartEventHandler(int sessionID, string appDomainName);

        bool TraceCollectiveStructureBroadcastFinishEventHandler(int sessionID, string appDomainName);
    } // IPITrace
}
