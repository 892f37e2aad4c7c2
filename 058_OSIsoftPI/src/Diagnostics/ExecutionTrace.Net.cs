/*
 * Forwards each trace point of the connection, reconnection, collective, session and
 * update-consumer code to Trace under TracingResource.PINet. Each call passes a fixed entry name
 * and the point's values, which Format joins into one comma-separated message. Points with no
 * values pass string.Empty. The entry name is a string literal, so renaming a method does not
 * change what appears in the trace. Overloads taking Func delegates test IsEnabled first, so their
 * delegates run only when tracing is on. Every other point builds its message before Trace is
 * called. Each method returns the bool of the call it forwards to, and the Func forms return false
 * when IsEnabled is false.
 */
namespace OSIsoft.PI.Diagnostics
{
    using System;
    using OSIsoft.PI.Configuration;
    using OSIsoft.PI.Net;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// The trace points of the connection, session, operation and update code. Each writes one
    /// generic trace entry under the PINet category: the trace point's name and its values.
    /// </summary>
    internal static partial class ExecutionTrace
    {
        /// <summary>
        /// Traces an assertion whose message is a format with arguments.
        /// </summary>
        public static bool TraceAssert(string methodName, string format, params object[] args)
        {
            // string.Format fills {0}, {1} and so on from args: "{0} of {1}" with 3 and 7 gives "3
            // of 7". A placeholder index beyond the supplied args throws FormatException before
            // anything reaches the string overload.
            return TraceAssert(methodName, string.Format(format, args));
        }

        /// <summary>
        /// Traces a detail for debugging; the method name is only worked out when tracing is on.
        /// </summary>
        public static bool TraceVerbose(Func<string> methodName, string message)
        {
            // methodName() runs only once IsEnabled is true, because && short-circuits. The
            // message string is already built by the caller either way, and the result is false
            // when tracing is off.
            return IsEnabled && Trace(TracingResource.PINet, methodName(), message);
        }

        /// <summary>
        /// Traces a warning whose message is a format with arguments.
        /// </summary>
        public static bool TraceWarning(string method, string format, params object[] args)
        {
            // Formatted like TraceAssert. The string.Format call runs even when tracing is off,
            // since nothing here checks IsEnabled first.
            return TraceWarning(method, string.Format(format, args));
        }

        public static bool TracePISDKRegExecutionRequest(string typeName, string methodName, string message)
        {
            // Joins the two names with a dot: "Reg" and "Open" give "Reg.Open". A null name
            // concatenates as empty, so a null typeName with "Open" gives ".Open".
            return TracePISDKRegExecutionRequest(typeName + "." + methodName, message);
        }

        public static bool TracePISDKRegExecutionResponse(string typeName, string methodName, string message)
        {
            // Uses the same dot joining as the request side, so request and response entries carry
            // the same qualified name.
            return TracePISDKRegExecutionResponse(typeName + "." + methodName, message);
        }

        public static bool TracePISDKRegExecutionResponse(string typeName, string methodName, Exception ex)
        {
            // Unlike its string sibling, this goes to the TracePISDKRegExecutionResponse of
            // _trace. It passes the exception object itself rather than a formatted message.
            return _trace.TracePISDKRegExecutionResponse(typeName + "." + methodName, ex);
        }

        public static bool TraceConnectionRequest(string hostName, int port, Guid connectionUid, string credential, string preference)
        {
            // connectionUid and preference are folded into one comma-joined string: the Guid's
            // hyphenated text, then ", " and the preference. That string is handed to the
            // four-argument overload as its last argument.
            return TraceConnectionRequest(hostName, port, credential, Format(connectionUid, preference));
        }

        public static bool TraceConnectionResponse(string hostName, int port, Guid connectionUid, string credential, string principal, IStatus status)
        {
            return TraceConnectionResponse(hostName, port, credential, principal, status);
        }

        public static bool TraceDisconnectionRequest(string hostName, int port, Guid connectionUid, string userName, string message)
        {
            // Same folding as TraceConnectionRequest: the Guid and the message become a single
            // comma-joined string for the four-argument overload.
            return TraceDisconnectionRequest(hostName, port, userName, Format(connectionUid, message));
        }

        public static bool TraceDisconnectionResponse(string hostName, int port, Guid connectionUid, string userName, IStatus status)
        {
            return TraceDisconnectionResponse(hostName, port, userName, status);
        }

        public static bool ConnectionInvokeNoConnection()
        {
            // Sends string.Empty as its message. Its entry name has no Trace prefix, and that
            // literal is what appears in the trace.
            return Trace(TracingResource.PINet, "ConnectionInvokeNoConnection", string.Empty);
        }

        public static bool TraceAddApplicationID(string appID)
        {
            // Format with one value yields that value's text alone, with no separator.
            return Trace(TracingResource.PINet, "TraceAddApplicationID", Format(appID));
        }

        public static bool TraceAddToConnectionWorker(string configName, Guid uid, int connectionReferences)
        {
            // Three values appear in argument order: "cfg", a Guid and 2 give "cfg, " plus the
            // Guid's text plus ", 2".
            return Trace(TracingResource.PINet, "TraceAddToConnectionWorker", Format(configName, uid, connectionReferences));
        }

        public static bool TraceAsyncOperationHandleCompleteOnCallerThread(ushort iD)
        {
            // The ushort ID is boxed and written as decimal text, so 17 gives "17".
            return Trace(TracingResource.PINet, "TraceAsyncOperationHandleCompleteOnCallerThread", Format(iD));
        }

        public static bool TraceAsyncOperationHandleCompleteRetriedRPC(ushort iD)
        {
            return Trace(TracingResource.PINet, "TraceAsyncOperationHandleCompleteRetriedRPC", Format(iD));
        }

        public static bool TraceBuiltInRPCRequest(string value0, string host, string principal)
        {
            return Trace(TracingResource.PINet, "TraceBuiltInRPCRequest", Format(value0, host, principal));
        }

        public static bool TraceBuiltInRPCResponse(string value0, string host, string principal, PIStatus status)
        {
            // The three strings come first and the status last. The status is written through its
            // ToString, so its text depends on PIStatus.
            return Trace(TracingResource.PINet, "TraceBuiltInRPCResponse", Format(value0, host, principal, status));
        }

        public static bool TraceBulkCompressedEventsRequest(ushort id)
        {
            // Each Bulk request point logs only the ushort ID. The entry name alone tells which
            // kind of bulk request it was.
            return Trace(TracingResource.PINet, "TraceBulkCompressedEventsRequest", Format(id));
        }

        public static bool TraceBulkCompressedFilteredEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkCompressedFilteredEventsRequest", Format(id));
        }

        public static bool TraceBulkFilteredSummariesRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkFilteredSummariesRequest", Format(id));
        }

        public static bool TraceBulkInterpolatedEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkInterpolatedEventsRequest", Format(id));
        }

        public static bool TraceBulkInterpolatedFilteredEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkInterpolatedFilteredEventsRequest", Format(id));
        }

        public static bool TraceBulkMultipleEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkMultipleEventsRequest", Format(id));
        }

        public static bool TraceBulkPlotEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkPlotEventsRequest", Format(id));
        }

        public static bool TraceBulkQueryCancel(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkQueryCancel", Format(id));
        }

        public static bool TraceBulkQueryChunkStatus(ushort id, PIStatus status)
        {
            // Adds the PIStatus after the ID: ID 17 gives "17, " followed by the status text.
            return Trace(TracingResource.PINet, "TraceBulkQueryChunkStatus", Format(id, status));
        }

        public static bool TraceBulkQueryGetChunk(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkQueryGetChunk", Format(id));
        }

        public static bool TraceBulkSingleEventRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkSingleEventRequest", Format(id));
        }

        public static bool TraceBulkTimedEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkTimedEventsRequest", Format(id));
        }

        public static bool TraceBulkTimedFilteredEventsRequest(ushort id)
        {
            return Trace(TracingResource.PINet, "TraceBulkTimedFilteredEventsRequest", Format(id));
        }

        public static bool TraceCloseContextRequest(int sessionID, int contextID)
        {
            // Session and context IDs are written in that order: 12 and 3 give "12, 3". The
            // response point adds its int status as a third value, giving "12, 3, 0" for status 0.
            return Trace(TracingResource.PINet, "TraceCloseContextRequest", Format(sessionID, contextID));
        }

        public static bool TraceCloseContextResponse(int sessionID, int contextID, int status)
        {
            return Trace(TracingResource.PINet, "TraceCloseContextResponse", Format(sessionID, contextID, status));
        }

        public static bool TraceCloseSessionRequest(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceCloseSessionRequest", Format(sessionID));
        }

        public static bool TraceCloseSessionResponse(int sessionID, int status)
        {
            // The session ID comes first and the int status second.
            return Trace(TracingResource.PINet, "TraceCloseSessionResponse", Format(sessionID, status));
        }

        public static bool TraceCollectiveAddMemberRequest()
        {
            // The Collective add, remove, rename and refresh points carry no values, so their
            // entries differ only by name.
            return Trace(TracingResource.PINet, "TraceCollectiveAddMemberRequest", string.Empty);
        }

        public static bool TraceCollectiveAddMemberResponse()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveAddMemberResponse", string.Empty);
        }

        public static bool TraceCollectiveOnCollectiveChangeCollectiveRemoved()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveOnCollectiveChangeCollectiveRemoved", string.Empty);
        }

        public static bool TraceCollectiveOnCollectiveChangeEnter(string eventName)
        {
            // Enter and Exit take the same eventName, so a matching pair of entries shows the same
            // text.
            return Trace(TracingResource.PINet, "TraceCollectiveOnCollectiveChangeEnter", Format(eventName));
        }

        public static bool TraceCollectiveOnCollectiveChangeExit(string eventName)
        {
            return Trace(TracingResource.PINet, "TraceCollectiveOnCollectiveChangeExit", Format(eventName));
        }

        public static bool TraceCollectiveRefreshEnter()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRefreshEnter", string.Empty);
        }

        public static bool TraceCollectiveRefreshing()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRefreshing", string.Empty);
        }

        public static bool TraceCollectiveRemoveCollectiveRequest()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRemoveCollectiveRequest", string.Empty);
        }

        public static bool TraceCollectiveRemoveCollectiveResponse()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRemoveCollectiveResponse", string.Empty);
        }

        public static bool TraceCollectiveRemoveMemberRequest()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRemoveMemberRequest", string.Empty);
        }

        public static bool TraceCollectiveRemoveMemberResponse()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRemoveMemberResponse", string.Empty);
        }

        public static bool TraceCollectiveRename()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveRename", string.Empty);
        }

        public static bool TraceCollectiveSetProperties(string value0)
        {
            return Trace(TracingResource.PINet, "TraceCollectiveSetProperties", Format(value0));
        }

        public static bool TraceCollectiveStatusChangeEnter()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveStatusChangeEnter", string.Empty);
        }

        public static bool TraceCollectiveStatusChangeExit()
        {
            return Trace(TracingResource.PINet, "TraceCollectiveStatusChangeExit", string.Empty);
        }

        public static bool TraceCollectiveStructureChangeEnter(Guid uid)
        {
            // The Guid is written by its ToString, in the default hyphenated form.
            return Trace(TracingResource.PINet, "TraceCollectiveStructureChangeEnter", Format(uid));
        }

        public static bool TraceConnectionBehavior(Guid uid, string value1)
        {
            return Trace(TracingResource.PINet, "TraceConnectionBehavior", Format(uid, value1));
        }

        public static bool TraceConnectionCleanupAfter(int sessionID, int connections)
        {
            // Cleanup before and after both log sessionID and then connections, so the two counts
            // line up across the pair.
            return Trace(TracingResource.PINet, "TraceConnectionCleanupAfter", Format(sessionID, connections));
        }

        public static bool TraceConnectionConnectEnter(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionConnectEnter", Format(uid));
        }

        public static bool TraceConnectionConnectExit(Guid uid, int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceConnectionConnectExit", Format(uid, sessionID));
        }

        public static bool TraceConnectionDisconnectEnter(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionDisconnectEnter", Format(uid));
        }

        public static bool TraceConnectionDisconnectExit(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionDisconnectExit", Format(uid));
        }

        public static bool TraceConnectionEndBindingBehavior(Guid uid, string value1)
        {
            return Trace(TracingResource.PINet, "TraceConnectionEndBindingBehavior", Format(uid, value1));
        }

        public static bool TraceConnectionEnterReadLock(string value0, Guid uid)
        {
            // The lock points come in Enter and Exit pairs for each lock kind. value0 comes before
            // the Guid in the message.
            return Trace(TracingResource.PINet, "TraceConnectionEnterReadLock", Format(value0, uid));
        }

        public static bool TraceConnectionEnterWriteLock(string value0, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionEnterWriteLock", Format(value0, uid));
        }

        public static bool TraceConnectionExitReadLock(string value0, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionExitReadLock", Format(value0, uid));
        }

        public static bool TraceConnectionExitWriteLock(string value0, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceConnectionExitWriteLock", Format(value0, uid));
        }

        public static bool TraceConnectionInitialize<T>(Func<T> details)
        {
            // details() runs only when IsEnabled is true. Its result is formatted as a single
            // value, so a T without a ToString override is written as its type name.
            return IsEnabled && Trace(TracingResource.PINet, "TraceConnectionInitialize", Format(details()));
        }

        public static bool TraceConnectionOpenImpersonation(string value0)
        {
            return Trace(TracingResource.PINet, "TraceConnectionOpenImpersonation", Format(value0));
        }

        public static bool TraceConnectionOpenStart(OSIsoft.PI.Configuration.RoleEntity role)
        {
            // RoleEntity is written through its ToString.
            return Trace(TracingResource.PINet, "TraceConnectionOpenStart", Format(role));
        }

        public static bool TraceConnectionsCleanupBefore(int sessionID, int connections)
        {
            return Trace(TracingResource.PINet, "TraceConnectionsCleanupBefore", Format(sessionID, connections));
        }

        public static bool TraceConnectionStartBindingBehavior(Guid uid, string value1)
        {
            return Trace(TracingResource.PINet, "TraceConnectionStartBindingBehavior", Format(uid, value1));
        }

        public static bool TraceConnectionValidateConnected()
        {
            return Trace(TracingResource.PINet, "TraceConnectionValidateConnected", string.Empty);
        }

        public static bool TraceConnectionValidateNotConnected()
        {
            return Trace(TracingResource.PINet, "TraceConnectionValidateNotConnected", string.Empty);
        }

        public static bool TraceConnectionWorkerConnectionAttemptFinish(string configName, int connectionReferences)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerConnectionAttemptFinish", Format(configName, connectionReferences));
        }

        public static bool TraceConnectionWorkerConnectionAttemptStart(string configName, int list)
        {
            // The int parameter named list is written as a plain number after configName: "cfg"
            // and 3 give "cfg, 3".
            return Trace(TracingResource.PINet, "TraceConnectionWorkerConnectionAttemptStart", Format(configName, list));
        }

        public static bool TraceConnectionWorkerEnterAddRemoveLock(string value0)
        {
            // The worker lock points log only value0, with Enter and Exit pairs for the add-remove
            // lock and the exec lock.
            return Trace(TracingResource.PINet, "TraceConnectionWorkerEnterAddRemoveLock", Format(value0));
        }

        public static bool TraceConnectionWorkerEnterExecLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerEnterExecLock", Format(value0));
        }

        public static bool TraceConnectionWorkerExitAddRemoveLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerExitAddRemoveLock", Format(value0));
        }

        public static bool TraceConnectionWorkerExitExecLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerExitExecLock", Format(value0));
        }

        public static bool TraceConnectionWorkerStart(string configName)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerStart", Format(configName));
        }

        public static bool TraceConnectionWorkerStop(string configName)
        {
            return Trace(TracingResource.PINet, "TraceConnectionWorkerStop", Format(configName));
        }

        public static bool TraceCreateSessionManager()
        {
            return Trace(TracingResource.PINet, "TraceCreateSessionManager", string.Empty);
        }

        public static bool TraceCreateSessionManagerRequest()
        {
            return Trace(TracingResource.PINet, "TraceCreateSessionManagerRequest", string.Empty);
        }

        public static bool TraceCreateSessionManagerResponse()
        {
            return Trace(TracingResource.PINet, "TraceCreateSessionManagerResponse", string.Empty);
        }

        public static bool TraceDataUpdateContextBadState(Func<string> context, Func<string> status)
        {
            // context() is called before status(), because C# evaluates arguments left to right.
            // Neither runs unless IsEnabled is true.
            return IsEnabled && Trace(TracingResource.PINet, "TraceDataUpdateContextBadState", Format(context(), status()));
        }

        public static bool TraceDataUpdateContextEnterReadLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceDataUpdateContextEnterReadLock", Format(value0));
        }

        public static bool TraceDataUpdateContextEnterWriteLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceDataUpdateContextEnterWriteLock", Format(value0));
        }

        public static bool TraceDataUpdateContextExitReadLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceDataUpdateContextExitReadLock", Format(value0));
        }

        public static bool TraceDataUpdateContextExitWriteLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceDataUpdateContextExitWriteLock", Format(value0));
        }

        public static bool TraceDataUpdateContextResignupFail()
        {
            // No values, so only the entry name reaches Trace.
            return Trace(TracingResource.PINet, "TraceDataUpdateContextResignupFail", string.Empty);
        }

        public static bool TraceDataUpdateContextTimeout()
        {
            return Trace(TracingResource.PINet, "TraceDataUpdateContextTimeout", string.Empty);
        }

        public static bool TraceDisconnectedByUser(string value0, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceDisconnectedByUser", Format(value0, uid));
        }

        public static bool TraceEndChildConnections(Guid uid, string service, OSIsoft.PI.Configuration.RoleEntity currentRole)
        {
            // Writes the Guid, the service and then the role's ToString text.
            // TraceStartChildConnection uses the same three-value order.
            return Trace(TracingResource.PINet, "TraceEndChildConnections", Format(uid, service, currentRole));
        }

        public static bool TraceEnterConnectionClose(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceEnterConnectionClose", Format(uid));
        }

        public static bool TraceEnterOnConnectionClosed(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceEnterOnConnectionClosed", Format(uid));
        }

        public static bool TraceEnterOnConnectionOpened(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceEnterOnConnectionOpened", Format(uid));
        }

        public static bool TraceEnterSessionManagerShutdownCallback(int sessionID, int producerID)
        {
            // Session and producer IDs in that order. The Exit point takes the same pair.
            return Trace(TracingResource.PINet, "TraceEnterSessionManagerShutdownCallback", Format(sessionID, producerID));
        }

        public static bool TraceEnterUpdateConsumerConnnectionClosed<T>(Func<T> details)
        {
            // The entry name literal is passed as written. details() is deferred behind IsEnabled
            // like the other consumer points.
            return IsEnabled && Trace(TracingResource.PINet, "TraceEnterUpdateConsumerConnnectionClosed", Format(details()));
        }

        public static bool TraceExecuteRemoteProcedureCall()
        {
            return Trace(TracingResource.PINet, "TraceExecuteRemoteProcedureCall", string.Empty);
        }

        public static bool TraceExitCollectiveStructureChange(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceExitCollectiveStructureChange", Format(uid));
        }

        public static bool TraceExitConnectionClose(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceExitConnectionClose", Format(uid));
        }

        public static bool TraceExitOnConnectionClosed(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceExitOnConnectionClosed", Format(uid));
        }

        public static bool TraceExitOnConnectionOpened(Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceExitOnConnectionOpened", Format(uid));
        }

        public static bool TraceExitSessionManagerShutdownCallback(int sessionID, int producerID)
        {
            return Trace(TracingResource.PINet, "TraceExitSessionManagerShutdownCallback", Format(sessionID, producerID));
        }

        public static bool TraceExitUpdateConsumerConnectionClosed<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceExitUpdateConsumerConnectionClosed", Format(details()));
        }

        public static bool TraceFinalizeSessionManager()
        {
            return Trace(TracingResource.PINet, "TraceFinalizeSessionManager", string.Empty);
        }

        public static bool TraceLocalBuiltInRPCRequest(string value0)
        {
            return Trace(TracingResource.PINet, "TraceLocalBuiltInRPCRequest", Format(value0));
        }

        public static bool TraceLocalBuiltInRPCResponse(string value0, PIStatus status)
        {
            // value0 comes first, then the status text.
            return Trace(TracingResource.PINet, "TraceLocalBuiltInRPCResponse", Format(value0, status));
        }

        public static bool TracePISDKRegistryAccess(string getFullMethodName, string message)
        {
            // getFullMethodName and message are both joined into the message; neither becomes the
            // entry name, which stays TracePISDKRegistryAccess.
            return Trace(TracingResource.PINet, "TracePISDKRegistryAccess", Format(getFullMethodName, message));
        }

        public static bool TraceReconnectionManagerAddRequest(int sessionID, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerAddRequest", Format(sessionID, uid));
        }

        public static bool TraceReconnectionManagerAddResponse(int sessionID, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerAddResponse", Format(sessionID, uid));
        }

        public static bool TraceReconnectionManagerDisconnectAll_Response(int connections, int sessionID, int sessionConnections)
        {
            // Three ints in parameter order: connections 5, sessionID 12 and sessionConnections 2
            // give "5, 12, 2".
            return Trace(TracingResource.PINet, "TraceReconnectionManagerDisconnectAll_Response", Format(connections, sessionID, sessionConnections));
        }

        public static bool TraceReconnectionManageRemoveExit(int sessionID, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManageRemoveExit", Format(sessionID, uid));
        }

        public static bool TraceReconnectionManagerEnterLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerEnterLock", Format(value0));
        }

        public static bool TraceReconnectionManagerExitLock(string value0)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerExitLock", Format(value0));
        }

        public static bool TraceReconnectionManagerOnCollectiveStatusChangeSessionIdNotFound(int sessionID)
        {
            // The SessionIdNotFound and StartCallback points for status and structure changes log
            // only the session ID.
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnCollectiveStatusChangeSessionIdNotFound", Format(sessionID));
        }

        public static bool TraceReconnectionManagerOnCollectiveStatusChangeStartCallback(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnCollectiveStatusChangeStartCallback", Format(sessionID));
        }

        public static bool TraceReconnectionManagerOnCollectiveStructureChangeSessionIdNotFound(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnCollectiveStructureChangeSessionIdNotFound", Format(sessionID));
        }

        public static bool TraceReconnectionManagerOnCollectiveStructureChangeStartCallback(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnCollectiveStructureChangeStartCallback", Format(sessionID));
        }

        public static bool TraceReconnectionManagerOnSessionShutdownReconnectAllRequest(int sessionID, int producerID)
        {
            // Request and response both log sessionID and then producerID.
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnSessionShutdownReconnectAllRequest", Format(sessionID, producerID));
        }

        public static bool TraceReconnectionManagerOnSessionShutdownReconnectAllResponse(int sessionID, int producerID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerOnSessionShutdownReconnectAllResponse", Format(sessionID, producerID));
        }

        public static bool TraceReconnectionManagerReconnectAllByRPCErrorEnter(int sessionID)
        {
            // The ReconnectAll Enter and Exit points, by RPC error and by session shutdown, each
            // log only the session ID.
            return Trace(TracingResource.PINet, "TraceReconnectionManagerReconnectAllByRPCErrorEnter", Format(sessionID));
        }

        public static bool TraceReconnectionManagerReconnectAllByRPCErrorExit(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerReconnectAllByRPCErrorExit", Format(sessionID));
        }

        public static bool TraceReconnectionManagerReconnectAllBySessionShutdownEnter(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerReconnectAllBySessionShutdownEnter", Format(sessionID));
        }

        public static bool TraceReconnectionManagerReconnectAllBySessionShutdownExit(int sessionID)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerReconnectAllBySessionShutdownExit", Format(sessionID));
        }

        public static bool TraceReconnectionManagerRemoveEnter(int sessionID, Guid uid)
        {
            return Trace(TracingResource.PINet, "TraceReconnectionManagerRemoveEnter", Format(sessionID, uid));
        }

        public static bool TraceRefreshExit()
        {
            return Trace(TracingResource.PINet, "TraceRefreshExit", string.Empty);
        }

        public static bool TraceRequirePrimaryConnection()
        {
            return Trace(TracingResource.PINet, "TraceRequirePrimaryConnection", string.Empty);
        }

        public static bool TraceRolePriority(Guid uid, string service, string role, int index, int priority)
        {
            // Five values in parameter order: a Guid, "svc", "r", 0 and 10 give the Guid's text
            // followed by ", svc, r, 0, 10".
            return Trace(TracingResource.PINet, "TraceRolePriority", Format(uid, service, role, index, priority));
        }

        public static bool TraceServerSetDescription()
        {
            return Trace(TracingResource.PINet, "TraceServerSetDescription", string.Empty);
        }

        public static bool TraceStartChildConnection(Guid uid, string service, OSIsoft.PI.Configuration.RoleEntity role)
        {
            return Trace(TracingResource.PINet, "TraceStartChildConnection", Format(uid, service, role));
        }

        public static bool TraceUpdateConsumerConnectionClosedTaskFinishedInException<T>(Func<T> details, Exception exception)
        {
            // The exception is written through its ToString, which includes its type, message and
            // stack trace, after the details text.
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerConnectionClosedTaskFinishedInException", Format(details(), exception));
        }

        public static bool TraceUpdateConsumerConnectionOpenTaskFinishes<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerConnectionOpenTaskFinishes", Format(details()));
        }

        public static bool TraceUpdateConsumerConnectionOpenWaitForTask<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerConnectionOpenWaitForTask", Format(details()));
        }

        public static bool TraceUpdateConsumerFinalize<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerFinalize", Format(details()));
        }

        public static bool TraceUpdateConsumerOnConnectionOpenedReconnectRequest<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerOnConnectionOpenedReconnectRequest", Format(details()));
        }

        public static bool TraceUpdateConsumerOnConnectionOpenedReconnectResponse<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerOnConnectionOpenedReconnectResponse", Format(details()));
        }

        public static bool TraceUpdateConsumerReconnected<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerReconnected", Format(details()));
        }

        public static bool TraceUpdateConsumerReconnecting(uint consumerID)
        {
            // Takes the ID directly rather than through a Func. Unlike most consumer points near
            // it, its message is built even when tracing is off.
            return Trace(TracingResource.PINet, "TraceUpdateConsumerReconnecting", Format(consumerID));
        }

        public static bool TraceUpdateConsumerRecoveredFromBadState(uint consumerID, Func<string> status)
        {
            // consumerID is boxed before the call, but status() runs only when IsEnabled is true.
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerRecoveredFromBadState", Format(consumerID, status()));
        }

        public static bool TraceUpdateConsumerRemoved<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerRemoved", Format(details()));
        }

        public static bool TraceUpdateConsumerStartReconnectionTask<T>(Func<T> details, int sessionID, int contextID)
        {
            // details() is deferred, while sessionID and contextID are plain ints. The message is
            // the details text, then the session ID, then the context ID: "D, 12, 3".
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerStartReconnectionTask", Format(details(), sessionID, contextID));
        }

        public static bool TraceUpdateConsumerStatus<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerStatus", Format(details()));
        }

        public static bool TraceUpdateConsumerWaitForReconnection<T>(Func<T> details)
        {
            return IsEnabled && Trace(TracingResource.PINet, "TraceUpdateConsumerWaitForReconnection", Format(details()));
        }

        private static string Format(params object[] values)
        {
            // string.Join calls ToString on each element and puts ", " between them. The values 12
            // and 3 give "12, 3", one value gives its text with no separator, and an empty array
            // gives an empty string.
            return string.Join(", ", values);
        }
    }
}
