#pragma warning disable 1591

namespace OSIsoft.PI.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.Text;
    using System.Threading;
    using OSIsoft.PI.Resources;

    /// <summary>
    /// PILegacyTrace is the standard tracer to trace PI WCF communication.
    /// </summary>
    internal class PILegacyTrace : Switch, IPITrace
    {
        /// <summary>
        /// Set once from the switch value in the constructor; later changes to the switch value
        /// have no effect.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Writes one text line shaped "time-of-day: (severity): message". When the switch is off,
        /// the format is never evaluated.
        /// </summary>
        private void WriteTrace(TraceSeverity severity, string format, params object[] parameters)
        {
            if (_enabled)
            {
                var sb = new StringBuilder();
                // The time of day is local time with no date, so lines written on different days
                // cannot be told apart by this prefix.
                sb.AppendFormat("{0}: ({1}): ", DateTime.Now.TimeOfDay, severity);
                // The format strings come from resources, and their placeholder numbers must match
                // the argument order; a resource that refers to a higher index than the arguments
                // supplied makes AppendFormat throw FormatException.
                sb.AppendFormat(format, parameters);
                System.Diagnostics.Trace.WriteLine(sb.ToString());
            }
        }

        #region Get/Write Updates Trace Implementation
        /// <summary>
        /// Argument order follows the placeholders in the resource string, and it matches the typed
        /// event template for the same event.
        /// </summary>
        private bool TraceWriteEventsRequest(string methodName, string serverName, string userName, string message, UInt16 handle)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.WriteEventsRequest,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        private bool TraceWriteEventsResponse(string methodName, string serverName, string userName, IStatus status, UInt16 handle)
        {
            // Severity comes from the call's status, so a failed response appears at error level
            // while its request appeared at information level.
            WriteTrace(
                status.Severity, LegacyTrace.WriteEventsResponse,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        private bool TraceReadEventsRequest(string methodName, string serverName, string userName, string message, UInt16 handle)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.ReadEventsRequest,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        private bool TraceReadEventsResponse(string methodName, string serverName, string userName, IStatus status, ushort handle)
        {
            WriteTrace(
                status.Severity, LegacyTrace.ReadEventsResponse,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        /// <summary>
        /// The producer and id come first here, unlike the events request, because the update
        /// resource numbers its placeholders that way.
        /// </summary>
        private bool TraceGetUpdateRequest(string serverName, string userName, string producer, uint id, string methodName, string message, UInt16 handle)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.UpdateRequest,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName, // {6}: User Name
                handle); // {7}: Operation Handle
            return true;
        }

        private bool TraceGetUpdateResponse(string serverName, string userName, string producer, uint id, string methodName, IStatus status, UInt16 handle)
        {
            WriteTrace(
                status.Severity, LegacyTrace.UpdateResponse,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName, // {6}: User Name
                handle); // {7}: Operation Handle
            return true;
        }
        #endregion

        #region Get/List/Prepare Points Trace Implementation
        private bool TracePointCRUDRequest(string methodName, string serverName, string userName, string message, UInt16 handle)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.PointCRUDRequest,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        private bool TracePointCRUDResponse(string methodName, string serverName, string userName, IStatus status, UInt16 handle)
        {
            WriteTrace(
                status.Severity, LegacyTrace.PointCRUDResponse,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }
        #endregion

        #region Get/List/Prepare Metadata Trace Implementation
        private bool TraceMetadataCRUDRequest(string methodName, string serverName, string userName, string message, UInt16 handle)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.MetadataCRUDRequest,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }

        private bool TraceMetadataCRUDResponse(string methodName, string serverName, string userName, IStatus status, UInt16 handle)
        {
            WriteTrace(
                status.Severity, LegacyTrace.MetadataCRUDResponse,
                methodName, // {0}: Method Name
                userName, // {1}: User Name
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                serverName, // {4}: Server name
                handle); // {5}: Operation Handle
            return true;
        }
        #endregion

        #region Update Registration Trace Implementation
        /// <summary>
        /// This event has no operation handle, so it uses only placeholders {0} to {6}.
        /// </summary>
        private bool TraceUpdateRegistrationRequest(string producer, uint id, string methodName, string serverName, string userName, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.UpdateRegistrationRequest,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName); // {6}: User Name
            return true;
        }

        private bool TraceUpdateRegistrationResponse(string producer, uint id, string methodName, string serverName, string userName, IStatus status)
        {
            WriteTrace(
                status.Severity, LegacyTrace.UpdateRegistrationResponse,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName); // {6}: User Name
            return true;
        }
        #endregion

        #region Update Unregistration Trace Implementation
        private bool TraceUpdateUnregistrationRequest(string producer, uint id, string methodName, string serverName, string userName, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.UpdateUnregistrationRequest,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName); // {6}: User Name
            return true;
        }

        private bool TraceUpdateUnregistrationResponse(string producer, uint id, string methodName, string serverName, string userName, IStatus status)
        {
            WriteTrace(
                status.Severity, LegacyTrace.UpdateUnregistrationResponse,
                producer, // {0}: Producer role name
                id, // {1}: Producer Id
                status, // {2}: Result
                Thread.CurrentThread.ManagedThreadId, // {3}: Managed Thread Id
                methodName, // {4}: Method Name
                serverName, // {5}: Server name
                userName); // {6}: User Name
            return true;
        }
        #endregion

        /// <summary>
        /// The switch value is read from the configuration file through the base class; any
        /// positive level turns on all events, whatever their severity.
        /// </summary>
        public PILegacyTrace(string displayName, string description)
            : base(displayName, description)
        {
            // parse the value of PILegacyTrace switch from the value of source switch set in the config file.
            _enabled = (SwitchSetting > 0);
        }

        #region IPITrace Members
        /// <summary>
        /// Method for tracing PIConnection class constructor
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="userName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TraceConnectionRequest(string hostName, int port, string userName, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.ConnectionRequest,
                hostName, // {0}: Host Name
                port, // {1}: Port
                userName, // {2}: User Name
                message, // {3}: Message
                Thread.CurrentThread.ManagedThreadId); // {4}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection class constructor
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="cridential"></param>
        /// <param name="principal"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool TraceConnectionResponse(string hostName, int port, string cridential, string principal, IStatus status)
        {
            string user;
            // On failure the credential string is logged as is; on success the principal is
            // wrapped in the principal format string.
            if (status.Severity == TraceSeverity.Error)
            {
                user = cridential;
            }
            else
            {
                // {2}: PI Principal User Name
                user = string.Format(LegacyTrace.PrincipalFormat, principal);
            }

            WriteTrace(
                status.Severity, LegacyTrace.ConnectionResponse,
                hostName, // {0}: Host Name
                port, // {1}: Port
                user, // {2}: PI Principal User Name
                status.ToString(), // {3}: Status
                Thread.CurrentThread.ManagedThreadId); // {4}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection PISDK Registration Execution Request
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TracePISDKRegExecutionRequest(string methodName, string message)
        {
            // The user is the current Windows identity, not a connection user, so it reflects the
            // account of the calling thread.
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.PISDKRegExecutionRequest,
                methodName, // {0}: Method Name
                WindowsIdentity.GetCurrent().Name, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId); // {3}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection PISDK Registration Execution Response
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TracePISDKRegExecutionResponse(string methodName, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.PISDKRegExecutionResponse,
                methodName, // {0}: Method Name
                WindowsIdentity.GetCurrent().Name, // {1}: User Name
                message, // {2}: Message
                Thread.CurrentThread.ManagedThreadId); // {3}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection Closure (connection is closed in PIConnection.Dispose()).
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="userName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TraceDisconnectionRequest(string hostName, int port, string userName, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.DisconnectionRequest,
                hostName, // {0}: Host Name
                port, // {1}: Port
                userName, // {2}: User Name
                message, // {3}: Message
                Thread.CurrentThread.ManagedThreadId); // {4}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection Closure (connection is closed in PIConnection.Dispose()).
        /// </summary>
        /// <param name="hostName"></param>
        /// <param name="port"></param>
        /// <param name="userName"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool TraceDisconnectionResponse(string hostName, int port, string userName, IStatus status)
        {
            // Logged at information level whatever the status, unlike the other responses, which
            // take their level from the status.
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.DisconnectionResponse,
                hostName, // {0}: Host Name
                port, // {1}: Port
                userName, // {2}: User Name
                status, // {3}: Status
                Thread.CurrentThread.ManagedThreadId); // {4}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIBuffer buffer registration.
        /// </summary>
        /// <param name="bufferID"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TraceBufferRegistrationRequest(string bufferID, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.BufferRegistrationRequest,
                bufferID, // {0]: Buffer ID
                message, // {1}: Message
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIBuffer buffer registration.
        /// </summary>
        /// <param name="bufferID"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool TraceBufferRegistrationResponse(string bufferID, IStatus status)
        {
            WriteTrace(
                status.Severity, LegacyTrace.BufferRegistrationResponse,
                bufferID, // {0]: Buffer ID
                status, // {1}: Status
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIBuffer buffer unregistration.
        /// </summary>
        /// <param name="bufferID"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TraceBufferUnregistrationRequest(string bufferID, string message)
        {
            WriteTrace(
                TraceSeverity.Information, LegacyTrace.BufferUnregistrationRequest,
                bufferID, // {0]: Buffer ID
                message, // {1}: Message
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIBuffer buffer unregistration.
        /// </summary>
        /// <param name="bufferID"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool TraceBufferUnregistrationResponse(string bufferID, IStatus status)
        {
            WriteTrace(
                status.Severity, LegacyTrace.BufferUnregistrationResponse,
                bufferID, // {0]: Buffer ID
                status, // {1}: Status
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// Method for tracing PIConnection commands.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="serverName"></param>
        /// <param name="userName"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public bool TraceOperationRequest(ITraceContext context, string serverName, string userName, UInt16 handle)
        {
            // The context type selects both the resource string and the argument layout. Unknown
            // types write nothing and return false.
            switch (context.Type)
            {
                case OperationType.EventsRead:
                    return TraceReadEventsRequest(context.Key, serverName, userName, string.Empty, handle);
                case OperationType.EventsWrite:
                    return TraceWriteEventsRequest(context.Key, serverName, userName, string.Empty, handle);
                case OperationType.Metadata:
                    return TraceMetadataCRUDRequest(context.Key, serverName, userName, string.Empty, handle);
                case OperationType.Point:
                    return TracePointCRUDRequest(context.Key, serverName, userName, string.Empty, handle);
                case OperationType.GetUpdate:
                    // For update operation types, the context must be an UpdateTraceContext;
                    // otherwise the as-cast gives null and reading Producer throws
                    // NullReferenceException.
                    return TraceGetUpdateRequest(serverName, userName, (context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, string.Empty, handle);
                case OperationType.UpdateRegistration:
                    return TraceUpdateRegistrationRequest((context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, serverName, userName, string.Empty);
                case OperationType.UpdateUnregistration:
                    return TraceUpdateUnregistrationRequest((context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, serverName, userName, string.Empty);
                default: return false;
            }
        }

        /// <summary>
        /// Method for tracing PIConnection commands.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="serverName"></param>
        /// <param name="userName"></param>
        /// <param name="handle"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool TraceOperationResponse(ITraceContext context, string serverName, string userName, UInt16 handle, IStatus status)
        {
            // This mirrors TraceOperationRequest, with the status in place of the message and as
            // the source of the severity.
            switch (context.Type)
            {
                case OperationType.EventsRead:
                    return TraceReadEventsResponse(context.Key, serverName, userName, status, handle);
                case OperationType.EventsWrite:
                    return TraceWriteEventsResponse(context.Key, serverName, userName, status, handle);
                case OperationType.Metadata:
                    return TraceMetadataCRUDResponse(context.Key, serverName, userName, status, handle);
                case OperationType.Point:
                    return TracePointCRUDResponse(context.Key, serverName, userName, status, handle);
                case OperationType.GetUpdate:
                    return TraceGetUpdateResponse(serverName, userName, (context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, status, handle);
                case OperationType.UpdateRegistration:
                    return TraceUpdateRegistrationResponse((context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, serverName, userName, status);
                case OperationType.UpdateUnregistration:
                    return TraceUpdateUnregistrationResponse((context as UpdateTraceContext).Producer, (context as UpdateTraceContext).ConsumerId, context.Key, serverName, userName, status);
                default: return false;
            }
        }

        /// <summary>
        /// Method for tracing execution details ocurring on the client side.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <param name="sessionId"></param>
        /// <param name="contextId"></param>
        /// <returns></returns>
        public bool TraceConnectionDetails(string methodName, string message, int sessionId, int contextId)
        {
            WriteTrace(
                TraceSeverity.Verbose, LegacyTrace.ConnectionDetails,
                sessionId, // {0}: Session Id
                contextId, // {1}: Context Id
                Thread.CurrentThread.ManagedThreadId, // {2}: Managed Thread Id
                methodName, // {3}: Method Name            
                message); // {4}: Message
            return true;
        }

        /// <summary>
        /// Method used to trace warnings.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TracePINetWarning(string methodName, string message)
        {
            WriteTrace(
                TraceSeverity.Warning, LegacyTrace.PINetWarning,
                methodName, // {0}: Method Name
                message, // {1}: Message
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// General purpose trace
        /// </summary>
        /// <param name="category"></param>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Trace(string category, string methodName, string message)
        {
            WriteTrace(
                TraceSeverity.Verbose, LegacyTrace.Generic,
                Thread.CurrentThread.ManagedThreadId, // {0}: Managed Thread Id
                methodName, // {1}: Method Name            
                message, // {2}: Message
                category); // {3}: Message Category
            return true;
        }

        /// <summary>
        /// Tracing for exceptions.
        /// </summary>
        /// <param name="ex">Exception raised.</param>
        public bool TracePINetException(Exception ex)
        {
            // ToString includes the stack trace and any inner exceptions, so this line can span
            // many lines of output.
            WriteTrace(
                TraceSeverity.Error, LegacyTrace.PINetException,
                Thread.CurrentThread.ManagedThreadId, // {0}: Managed Thread Id
                ex.GetType().Name, // {1}: Exception type
                ex.ToString()); // {2}: Exception **message**
            return true;
        }

        /// <summary>
        /// Event tracing of assertions.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool TraceAssert(string methodName, string message)
        {
            WriteTrace(
                TraceSeverity.Critical, LegacyTrace.Assert,
                methodName, // {0}: Method Name
                message, // {1}: Message
                Thread.CurrentThread.ManagedThreadId); // {2}: Managed Thread Id
            return true;
        }

        /// <summary>
        /// This event occurs when the directory provider encounters an exception.
        /// </summary>
        /// <param name="ex">Exception encountered</param>
        /// <returns></returns>
        public bool TraceDirectoryProviderException(Exception ex)
        {
            WriteTrace(
                TraceSeverity.Error, LegacyTrace.DirectoryProviderException,
                Thread.CurrentThread.ManagedThreadId, // {0}: Managed Thread Id
                ex.GetType().Name, // {1}: Exception type
                ex.ToString()); // {2}: Exception **message**
            return true;
        }

        /// <summary>
        /// This event occurs when there ir an error during PISDK Registration Execution.
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="ex">Exception encountered</param>
        /// <returns></returns>
        public bool TracePISDKRegExecutionResponse(string methodName, Exception ex)
        {
            // This overload reuses the success resource string but logs the exception message at
            // error level.
            WriteTrace(
                TraceSeverity.Error, LegacyTrace.PISDKRegExecutionResponse,
                methodName, // {0}: Method name
                WindowsIdentity.GetCurrent().Name, // {1}: User Name
                ex.Message, // {2}: Exception Message
                Thread.CurrentThread.ManagedThreadId); // {3}: Managed Thread ID
            return true;
        }
        #endregion

        /// <summary>
        /// Method to check if the trace is enabled
        /// </summary>
        public bool IsEnabled
        {
            // Callers that check this flag before building arguments always go on to call;
            // filtering happens only through the switch value inside WriteTrace.
            get
            {
                // Tracing from this type is always reported as enabled.
                return true;
            }
        }

        /// <summary>
        /// The lock event becomes a generic verbose line with the lock name written into the
        /// message text.
        /// </summary>
        public bool TraceEnterLock(string category, string methodName, string lockName)
        {
            // Legacy trace does not implement private events.
            return Trace(category, methodName, string.Format("Entering Lock ({0})", lockName));
        }


        /// <summary>
        /// Same as the enter-lock event; "Exit Lock" marks the release.
        /// </summary>
        public bool TraceExitLock(string category, string methodName, string lockName)
        {
            // Legacy trace does not implement private events.
            return Trace(category, methodName, string.Format("Exit Lock ({0})", lockName));
        }

        /// <summary>
        /// Raised at the moment SessionManager starts collecting PreShutdownBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceSessionPreshutdownBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastShutdownRequest,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }

        /// <summary>
        /// Raised at the moment SessionManager has collected all PreShutdownBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceSessionPreshutdownBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastShutdownResponse,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }

        /// <summary>
        /// Raised at the moment SessionManager starts collecting CollectiveAvailabilityBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceCollectiveAvailabilityBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastCollectiveAvailabilityRequest,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }

        /// <summary>
        /// Raised at the moment SessionManager has collected all CollectiveAvailabilityBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceCollectiveAvailabilityBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastCollectiveAvailabilityResponse,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }

        /// <summary>
        /// Raised at the moment SessionManager starts collecting CollectiveStructureBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceCollectiveStructureBroadcastStartEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastCollectiveStructureRequest,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }

        /// <summary>
        /// Raised at the moment SessionManager has collected all CollectiveStructureBroadcast from the clients.
        /// </summary>
        /// <param name="sessionID">Session Id</param>
        /// <param name="appDomainName">Client AppDomain source</param>
        public bool TraceCollectiveStructureBroadcastFinishEventHandler(int sessionID, string appDomainName)
        {
            // No Trace Event in PI Diagnostic enabled to trace this event, use the legacyTrace instead.
            WriteTrace(
                TraceSeverity.Information, TracingResource.SessionManagerBroadcastCollectiveStructureResponse,
                sessionID, // {0}: Session ID
                appDomainName); // {1}: Client AppDomain
            return true;
        }
    }
}
