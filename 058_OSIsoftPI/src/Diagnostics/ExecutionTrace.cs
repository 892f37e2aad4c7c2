namespace OSIsoft.PI.Diagnostics
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Encapsulates PINet execution trace functionality.
    /// </summary>
    internal static partial class ExecutionTrace
    {
        // -----------------------
        // Fields
        // -----------------------
        #region Fields

        /// <summary>
        /// Trace context.
        /// </summary>
        private static IPITrace _trace;

        #endregion

        // -----------------------
        // Ctor
        // -----------------------
        #region Ctor

        /// <summary>
        /// Initializes the <see cref="ExecutionTrace"/> class.
        /// </summary>
        static ExecutionTrace()
        {
            // The static constructor runs once per AppDomain, before the first member access. Any
            // exception that escaped it would surface as TypeInitializationException on every
            // later call and disable tracing for the whole process, so all failures are caught
            // here and a fallback is installed instead.
            try
            {
                // PITrace is tried first. If its constructor throws for any reason, the assignment
                // never happens and the catch block below supplies the tracer, so _trace is never
                // left null after this constructor completes.
                _trace = new PITrace();
            }
            catch (Exception argEx)
            {
                // The fallback is built before the error is reported, so that _trace is already
                // set if the reporting call below throws. The first argument names the legacy
                // trace source and the second is its description. The shown code does not catch a
                // failure in this constructor, and one would leave the class unusable.
                _trace = new PILegacyTrace("PINetTrace", "PI Net Data Access Trace");

                // The failure goes to the framework's shared System.Diagnostics.Trace listeners,
                // not to the new tracer, so it is still reported even if the fallback source is
                // not configured. Only the message is recorded, not the stack trace or inner
                // exceptions.
                System.Diagnostics.Trace.TraceError(argEx.Message);
            }
        }

        #endregion

        // -----------------------
        // Methods
        // -----------------------
        #region Methods

        /// <summary>
        /// Gets a value indicating whether execution tracing is enabled.
        /// </summary>
        /// <value>Indicates if tracing is enabled.</value>
        public static bool IsEnabled
        {
            // Callers can check this before building costly message strings, so that no work is
            // spent when tracing is off. The value comes from whichever tracer the static
            // constructor installed.
            get
            {
                // This reads the live state of the tracer on each call and does not cache it, so a
                // change in the tracer's configuration is reflected here.
                return _trace.IsEnabled;
            }
        }

        /// <summary>
        /// Traces the connection information.
        /// </summary>
        /// <param name="hostName">Name of the host name.</param>
        /// <param name="port">Port ID.</param>
        /// <param name="protocol">The protocol.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceConnectionRequest(
            string hostName, int port, string protocol, string message)
        {
            // Every member of this class forwards to the single tracer chosen at type
            // initialization. Behaviour for null or empty arguments, and the meaning of the
            // returned flag, are defined by that tracer and not here.
            return _trace.TraceConnectionRequest(hostName, port, protocol, message);
        }

        /// <summary>
        /// Traces the connection information.
        /// </summary>
        /// <param name="hostName">Name of the host name.</param>
        /// <param name="port">Port ID.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="status">The status.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceConnectionResponse(
            string hostName, int port, string credential, string principal, IStatus status)
        {
            // The credential and principal are passed through unchanged, and the tracer decides
            // what it writes of them.
            return _trace.TraceConnectionResponse(hostName, port, credential, principal, status);
        }

        /// <summary>
        /// Traces the disconnection request context.
        /// </summary>
        /// <param name="hostName">Name of the host name.</param>
        /// <param name="port">Port ID.</param>
        /// <param name="userName">Name of the user (credential).</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceDisconnectionRequest(
            string hostName, int port, string userName, string message)
        {
            return _trace.TraceDisconnectionRequest(hostName, port, userName, message);
        }

        /// <summary>
        /// Traces the disconnection response context.
        /// </summary>
        /// <param name="hostName">Name of the host name.</param>
        /// <param name="port">Port ID.</param>
        /// <param name="userName">Name of the user (credential).</param>
        /// <param name="status">Status of the operation.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceDisconnectionResponse(
            string hostName, int port, string userName, IStatus status)
        {
            return _trace.TraceDisconnectionResponse(hostName, port, userName, status);
        }

        /// <summary>
        /// Traces the operation request context.
        /// </summary>
        /// <param name="context">Execution context.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="handle">Handle of the user.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceOperationRequest(
            ITraceContext context, string serverName, string userName, ushort handle)
        {
            // The handle is a ushort, so callers holding a wider handle value must narrow it
            // before calling.
            return _trace.TraceOperationRequest(context, serverName, userName, handle);
        }

        /// <summary>
        /// Traces the operation response context.
        /// </summary>
        /// <param name="context">Execution context.</param>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="handle">Handle of the user.</param>
        /// <param name="status">Status of the operation.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceOperationResponse(
            ITraceContext context, string serverName, string userName, ushort handle, IStatus status)
        {
            return _trace.TraceOperationResponse(context, serverName, userName, handle, status);
        }

        /// <summary>
        /// Traces the assertion.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="message">Message.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceAssert(string methodName, string message)
        {
            return _trace.TraceAssert(methodName, message);
        }

        /// <summary>
        /// Traces the PI .NET exception.
        /// </summary>
        /// <param name="ex">The exception thrown.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TracePINetException(Exception ex)
        {
            // PI .NET exceptions and DirectoryProvider exceptions use separate entry points, so
            // the tracer can categorise them separately. Callers should pick the one that matches
            // the source of the failure.
            return _trace.TracePINetException(ex);
        }

        /// <summary>
        /// Traces the DirectoryProvider exception.
        /// </summary>
        /// <param name="ex">The exception thrown.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TraceDirectoryProviderException(Exception ex)
        {
            return _trace.TraceDirectoryProviderException(ex);
        }

        /// <summary>
        /// Traces the execution directory request context.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TracePISDKRegExecutionRequest(string methodName, string message)
        {
            return _trace.TracePISDKRegExecutionRequest(methodName, message);
        }

        /// <summary>
        /// Traces the execution directory response context.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="message">The message.</param>
        /// <returns>True if trace is done.</returns>
        public static bool TracePISDKRegExecutionResponse(string methodName, string message)
        {
            return _trace.TracePISDKRegExecutionResponse(methodName, message);
        }

        /// <summary>
        /// Traces the available sessions.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="message">Trace message.</param>
        /// <param name="sessionID">The session ID.</param>
        /// <param name="contextID">Name of the context.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceConnectionDetails(
            string methodName, string message, int sessionID, int contextID)
        {
            // The session and context identifiers are passed as plain integers, and no lookup or
            // validation is done here.
            return _trace.TraceConnectionDetails(methodName, message, sessionID, contextID);
        }

        /// <summary>
        /// Traces the warning.
        /// </summary>
        /// <param name="method">Name of the method.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceWarning(string method, string message)
        {
            // The public name differs from the tracer member it calls. This method routes to
            // TracePINetWarning.
            return _trace.TracePINetWarning(method, message);
        }

        /// <summary>
        /// Traces the buffer registration request.
        /// </summary>
        /// <param name="bufferId">The id of the registered buffer.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceBufferRegistrationRequest(string bufferId, string message)
        {
            return _trace.TraceBufferRegistrationRequest(bufferId, message);
        }

        /// <summary>
        /// Traces the buffer registration response.
        /// </summary>
        /// <param name="bufferId">Id of the registered buffer.</param>
        /// <param name="status">Return status.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceBufferRegistrationResponse(string bufferId, IStatus status)
        {
            return _trace.TraceBufferRegistrationResponse(bufferId, status);
        }

        /// <summary>
        /// Traces the buffer unregistration request.
        /// </summary>
        /// <param name="bufferId">Id of the buffer to be unregistered.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceBufferUnregistrationRequest(string bufferId, string message)
        {
            return _trace.TraceBufferUnregistrationRequest(bufferId, message);
        }

        /// <summary>
        /// Traces the buffer unregistration response.
        /// </summary>
        /// <param name="bufferId">Id of the buffer to be unregistered.</param>
        /// <param name="status">Return status.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceBufferUnregistrationResponse(string bufferId, IStatus status)
        {
            return _trace.TraceBufferUnregistrationResponse(bufferId, status);
        }

        /// <summary>
        /// Traces a generic event.
        /// </summary>
        /// <param name="category">Trace category.</param>
        /// <param name="methodName">Name of the traced method.</param>
        /// <param name="message">Trace message.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool Trace(string category, string methodName, string message)
        {
            // Category and method name are passed through unchanged, so any filtering by category
            // is done by the tracer.
            return _trace.Trace(category, methodName, message);
        }

        /// <summary>
        /// Traces an event that just entered a named lock object.
        /// </summary>
        /// <param name="category">Trace category.</param>
        /// <param name="methodName">Name of the traced method.</param>
        /// <param name="lockName">Name of the lock object.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceEnterLock(string category, string methodName, string lockName)
        {
            // This should be called after the lock is acquired, and TraceExitLock before it is
            // released, so that a trace shows the span during which the lock was held. Using the
            // same lockName in both calls lets the entries be matched up.
            return _trace.TraceEnterLock(category, methodName, lockName);
        }

        /// <summary>
        /// Traces an event that is about to exit a named lock object.
        /// </summary>
        /// <param name="category">Trace category.</param>
        /// <param name="methodName">Name of the traced method.</param>
        /// <param name="lockName">Name of the lock object.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceExitLock(string category, string methodName, string lockName)
        {
            return _trace.TraceExitLock(category, methodName, lockName);
        }

        /// <summary>
        /// Called when a the event handler for the session pre-shutdown broadcast starts executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the session object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceSessionPreshutdownBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // The sessionID is the hash code of the session object, not a unique key, so two
            // sessions can share a value. The AppDomain name helps tell handlers in different
            // domains apart.
            return _trace.TraceSessionPreshutdownBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Called when the event handler for the session pre-shutdown broadcast has finished executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the session object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceSessionPreshutdownBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            // Each Finish call pairs with the Start call that has the same sessionID and AppDomain
            // name. A Start entry with no matching Finish entry points to a handler that did not
            // complete.
            return _trace.TraceSessionPreshutdownBroadcastFinishEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Called when the event handler for the collective availability broadcast starts executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the collective object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceCollectiveAvailabilityBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // Here the sessionID parameter holds the hash code of the collective object, despite
            // its name.
            return _trace.TraceCollectiveAvailabilityBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Called when the event handler for the collective availability broadcast has finished executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the collective object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceCollectiveAvailabilityBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            return _trace.TraceCollectiveAvailabilityBroadcastFinishEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Called when the event handler for the collective structure broadcast starts executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the collective object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceCollectiveStructureBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // This follows the same Start and Finish pairing as the other broadcast handlers, with
            // the collective object's hash code as the key.
            return _trace.TraceCollectiveStructureBroadcastStartEventHandler(sessionID, appDomainName);
        }

        /// <summary>
        /// Called when the event handler for the collective structure broadcast has finished executing.
        /// </summary>
        /// <param name="sessionID">The hash code of the collective object.</param>
        /// <param name="appDomainName">Name of the AppDomain where the event was raised.</param>
        /// <returns>True if the trace is done.</returns>
        public static bool TraceCollectiveStructureBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            return _trace.TraceCollectiveStructureBroadcastFinishEventHandler(sessionID, appDomainName);
        }
        #endregion
    }
}
