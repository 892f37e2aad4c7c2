using System;

namespace OSIsoft.PI.Diagnostics
{
    /// <summary>
    /// Enumarates Trace analysis server(Event log) supported severity values.
    /// </summary>
    public enum TraceSeverity
    {
        /// <summary>
        /// Only write critical exceptions
        /// </summary>
        Critical = 1,

        /// <summary>
        /// Only write All errors and critical exceptions
        /// </summary>
        Error = 2,

        /// <summary>
        /// Only write All warnings, errors and critical exceptions
        /// </summary>
        Warning = 3,

        /// <summary>
        /// Only write All information, warnings, errors and critical exceptions
        /// </summary>
        Information = 4,

        /// <summary>
        /// Only write All (verbose), information, warnings, errors and critical exceptions
        /// </summary>
        Verbose = 5
    }
    // TraceSeverity

    /// <summary> 
    /// The type of a traced operation.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Event Read : SearchResult iteration
        /// </summary>
        EventsRead,
        /// <summary>
        /// Event Write : PIPoint.UpdateValue
        /// </summary>
        EventsWrite,
        /// <summary>
        /// Requesting PIPoint with the specific GUID
        /// </summary>
        Point,
        /// <summary>
        /// Requesting PIPoint with the specific GUID and name
        /// </summary>
        Metadata,
        /// <summary>
        /// Registering a buffer
        /// </summary>
        UpdateRegistration,
        /// <summary>
        /// Unregistering a buffer
        /// </summary>
        UpdateUnregistration,
        /// <summary>
        /// Requesting an update from a buffer for time series data
        /// </summary>
        GetUpdate,
        /// <summary>
        /// Reading data or definitions
        /// </summary>
        Read,
        /// <summary>
        /// Writing data
        /// </summary>
        Write,
        /// <summary>
        /// Creating, editing or deleting definitions
        /// </summary>
        Create,
        /// <summary>
        /// Controlling a subsystem (cache, archive shift, backup)
        /// </summary>
        Control,
        /// <summary>
        /// Requesting statistics or lists
        /// </summary>
        GetStatistics,
        /// <summary>
        /// Signing up for updates
        /// </summary>
        Subscribe,
        /// <summary>
        /// Cancelling an update sign-up
        /// </summary>
        Unsubscribe,
        /// <summary>
        /// A stateless request over HTTP
        /// </summary>
        Http,
        /// <summary>
        /// A stateless request that posts data over HTTP
        /// </summary>
        HttpPost,
        /// <summary>
        /// A request on a session that keeps no state between calls
        /// </summary>
        Statless,
        /// <summary>
        /// A request on a session that keeps state between calls
        /// </summary>
        Stateful,
        /// <summary>
        /// A request over a web socket that keeps state
        /// </summary>
        WebSocket,
        /// <summary>
        /// A request over a web socket that keeps no state
        /// </summary>
        WebSocketStateless,
        /// <summary>
        /// A web-socket request that may be redirected to another node
        /// </summary>
        WebSocketWithRedirect
    } // OperationType

    /// <summary>
    /// Wrapper interface for status object.
    /// </summary>
    internal interface IStatus
    {
        /// <summary>
        /// Indicates severity of analysis trace to client.
        /// </summary>
        /// <value>See TraceSeverity.</value>
        TraceSeverity Severity { get; }
    } // IStatus

    /// <summary>
    /// Wrapper interface for trace context.
    /// </summary>
    internal interface ITraceContext
    {
        /// <summary>
        /// Operation type of tracing context.
        /// </summary>
        /// <value>See <see cref="OperationType"/>.</value>
        OperationType Type { get; }

        /// <summary>
        /// Key data of tracing context.
        /// </summary>
        /// <value>String representation of key data.</value>
        string Key { get; }
    } // ITraceContext
}
