using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Defines a method for receiving an error message from
    /// posting events into the PI Data Archive's globally
    /// shared buffer subsystem.
    /// </summary>
    public interface IPIBufferError
    {
        /// <summary>
        /// Gets a detailed error message describing why events could not be
        /// signed up or posted into the PI Data Archive's buffer subsystem.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the raw PI SDK status code representing one category of error.
        /// </summary>
        PIStatus Status { get; }
    }

    /// <summary>
    /// Defines the severity level of PI Data Archive buffer health.
    /// </summary>
    public enum BufferHealthStatus
    {
        /// <summary>
        /// The PI Data Archive globally-shared buffer subsystem is posting
        /// events without error.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// The PI Data Archive globally-shared buffer subsystem has encountered
        /// a problem that may require attention.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// The PI Data Archive globally-shared buffer subsystem encountered an
        /// error.
        /// </summary>
        Error = 2,

        /// <summary>
        /// The PI Data Archive globally-shared buffer subsystem has encountered
        /// a problem that requires immediate attention.
        /// </summary>
        Critical = 3,

        /// <summary>
        /// The names the buffering manager uses: OK and Good for <see cref="Ok"/>, Bad for
        /// <see cref="Error"/>, SevereError for <see cref="Critical"/>.
        /// </summary>
        OK = Ok,
        Good = Ok,
        Bad = Error,
        SevereError = Critical,
    }

    /// <summary>
    /// Defines a series of statistical properties.
    /// </summary>
    /// <typeparam name="TEnum">An enumeration type of all legal statistical properties.</typeparam>
    public interface IPIStatisticCollection<TEnum> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        /// <summary>
        /// Gets a value indicating whether the object contains unknown or unrecognized statistics.
        /// </summary>
        bool HasUnknownEntries { get; }

        /// <summary>
        /// Gets a collection of statistical properties that the object does not recognize.
        /// </summary>
        IReadOnlyCollection<PIStatistic<TEnum>> UnknownEntries { get; }

        /// <summary>
        /// Gets the statistic information associated with this buffer configuration property.
        /// </summary>
        /// <param name="index">A valid buffer health property.</param>
        /// <returns>The buffer health property for the specified key.
        /// If the property is not found, an PIStatistic object is returned
        /// that contains an updated <see cref="PIStatistic{TEnum}.State"/> of
        /// <see cref="PIStatisticState.NotFound"/> and an UNKNOWN status code in
        /// the <see cref="PIStatistic{TEnum}.Value"/> property.</returns>
        PIStatistic<TEnum> this[TEnum index] { get; }

        /// <summary>
        /// Gets the number of properties in the object.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a value indicating whether the object contains a specified property.
        /// </summary>
        /// <param name="item">The property to find in the object.</param>
        /// <returns>True if the property was found, false if the property was not found.</returns>
        bool Contains(TEnum item);

        /// <summary>
        /// Gets the statistic information associated with this buffer configuration property.
        /// </summary>
        /// <param name="item">A valid buffer health property.</param>
        /// <returns>The buffer health information for the specified key.
        /// If the property is not found, an PIStatistic object is returned
        /// that contains an updated <see cref="PIStatistic{TEnum}.State"/> of
        /// <see cref="PIStatisticState.NotFound"/> and an UNKNOWN status code in
        /// the <see cref="PIStatistic{TEnum}.Value"/> property.</returns>
        PIStatistic<TEnum> Get(TEnum item);
    }

    /// <summary>
    /// Defines a list of possible buffer state types.
    /// </summary>
    public enum BufferSessionState
    {
        /// <summary>
        /// A buffer session has been taken offline.
        /// </summary>
        Offline = 0,

        /// <summary>
        /// A buffer session has been dismounted.
        /// </summary>
        Dismounted = 1,

        /// <summary>
        /// A buffer session has a send error.
        /// </summary>
        SendError = 2,

        /// <summary>
        /// A buffer session is in the process of connecting.
        /// </summary>
        Connecting = 3,

        /// <summary>
        /// A buffer session is unable to connect to a server.
        /// </summary>
        Disconnected = 4,

        /// <summary>
        /// A buffer session is connected, but it is not posting data.
        /// </summary>
        NotPosting = 5,

        /// <summary>
        /// A buffer session is connected.
        /// </summary>
        Connected = 6,

        /// <summary>
        /// A buffer session is connected and registered.
        /// </summary>
        Registered = 7,

        /// <summary>
        /// A buffer session is connected and is actively sending data.
        /// </summary>
        SendingData = 8,

        /// <summary>
        /// A buffer session failed to queue an event.
        /// </summary>
        QueueError = 9,

        /// <summary>
        /// The name the buffering manager uses for <see cref="NotPosting"/>: the session was asked
        /// to stop and no longer posts.
        /// </summary>
        StoppingRequested = NotPosting,
    }

    /// <summary>
    /// Defines a list of possible interface modes.
    /// </summary>
    public enum BufferMode
    {
        /// <summary>
        /// The interface buffers when it is sending data that fans to multiple servers.
        /// </summary>
        FanAndBuffer = 0,

        /// <summary>
        /// The interface does not fan data to multiple servers.
        /// </summary>
        NoFanning = 1,

        /// <summary>
        /// The name callers of the older buffer API use for buffering through the queue.
        /// </summary>
        Queue = FanAndBuffer,
    }

    /// <summary>
    /// Defines a list of interface buffer posting modes.
    /// </summary>
    public enum BufferHealthPostMode
    {
        /// <summary>
        /// This buffer has the job of sending items from its current queue but
        /// has no events to send.
        /// </summary>
        NotSending = 0,

        /// <summary>
        /// This buffer has the job of sending items from its current queue but
        /// was unable to lock the bookmark because of an error.
        /// </summary>
        LockError = 1,

        /// <summary>
        /// The buffer queue has been set up and is ready.
        /// </summary>
        Created = 2,

        /// <summary>
        /// The buffer is set to send data on this queue but has no data because
        /// it is just initializing the thread position properly.
        /// </summary>
        Initialized = 3,

        /// <summary>
        /// This buffer has the job of sending items from its current queue but
        /// this queue has no data.
        /// </summary>
        NoEvents = 4,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and finds the queue has some events. It has peeked at
        /// the group of them it plans to send.
        /// </summary>
        PeekedFirstEvents = 5,

        /// <summary>
        /// Behavior: Primary only. The end of the queue is seen and this queue has
        /// events, but the job is not complete.
        /// 
        /// This buffer has the job of sending items from its current queue and was
        /// sending events sent successfully and any events in the queue have been peeked.
        /// To get into this state and stay in this state must mean one of the following:
        /// 
        /// No more data has been written on the current file and no new file exists; or
        /// A block of events has been sent up to the point where active writes are occurring to the queue file
        /// </summary>
        FinishedSendingAndEventsPeeked = 6,

        /// <summary>
        /// This buffer has the job of sending items from its current queue and is
        /// sending items now.
        /// </summary>
        Sending = 7,

        /// <summary>
        /// This buffer has the job of sending items from its current queue and was
        /// unable to send its events.
        /// </summary>
        SendError = 8,

        /// <summary>
        /// This buffer has the job of sending items from its current queue and was
        /// unable to be notified of newly written data because of an error when attempting to wait.
        /// </summary>
        WaitError = 9,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and was sending events sent successfully.
        /// </summary>
        SendOk = 10,

        /// <summary>
        /// Behavior: Primary only. This buffer has the job of sending items from its current
        /// queue and is finding its place after a crash.
        /// </summary>
        SeekingSentEvents = 11,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and was unable to peek because of seek error.
        /// </summary>
        SeekError = 12,

        /// <summary>
        /// Behavior: Primary only. This buffer has the job of sending items from its current
        /// queue and the seek was ok.
        /// </summary>
        SeekOk = 13,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and was unable to peek because of peek error.
        /// </summary>
        PeekError = 14,

        /// <summary>
        /// This buffer has the job of sending items from its current queue and was
        /// peeking ok.
        /// </summary>
        PeekOk = 15,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and was peeking ok and collecting a future group of events.
        /// </summary>
        PeekingNextEvents = 16,

        /// <summary>
        /// Behavior: Primary only. This buffer has the job of sending items from its current
        /// queue and recently sent successfully and has additional
        /// events still unconfirmed in the next queue.
        /// </summary>
        SentEventsAndPeekedEventsBefore = 17,

        /// <summary>
        /// This buffer has the job of sending items from its current
        /// queue and recently sent successfully but has no more events.
        /// </summary>
        SentEventsAndNoMoreToSend = 18,
    }

    /// <summary>
    /// Defines PI Data Archive server queue buffer configuration property enumeration values.
    /// </summary>
    public enum GlobalBufferConfiguration
    {
        /// <summary>
        /// No such statistic.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Reports if buffering is on.
        /// </summary>
        IsBuffering = 1,

        /// <summary>
        /// Reports if the API is buffering.
        /// </summary>
        IsApiBuffering = 2,

        /// <summary>
        /// The interval between checks to see if the PI buffer subsystem is registered.
        /// </summary>
        RegCheckInterval = 3,

        /// <summary>
        /// The duration of a flush cycle.
        /// </summary>
        FlushCycle = 4,

        /// <summary>
        /// The event flow rate that the queue saturates.
        /// </summary>
        PauseRate = 5,

        /// <summary>
        /// The time in seconds between scans of PI buffer subsystem queue capacity levels.
        /// </summary>
        QueueCapacitySamplePeriod = 6,

        /// <summary>
        /// The queue percent full warning threshold.
        /// </summary>
        QueueCapacityWarningTrigger = 7,

        /// <summary>
        /// The queue percent full critical threshold.
        /// </summary>
        QueueCapacityErrorTrigger = 8,
    }

    /// <summary>
    /// Defines PI Data Archive server queue buffer configuration properties enumeration values.
    /// </summary>
    public enum FailedServerBufferConfiguration
    {
        /// <summary>
        /// No such configuration.
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// The file location where pending failed server queue files are stored.
        /// </summary>
        Path = 1,

        /// <summary>
        /// The ID of the failed server.
        /// </summary>
        ServerID = 2,

        /// <summary>
        /// The date and time of last attempted buffering of failed messages.
        /// </summary>
        LastAttemptTime = 3,

        /// <summary>
        ///  The number of re-buffer attempts in progress.
        /// </summary>
        NumberOfAttempts = 4,

        /// <summary>
        ///  Describes the ongoing work being done by the failed queue buffering process.
        /// </summary>
        Status = 5,

        /// <summary>
        /// The name the buffering manager uses for <see cref="Path"/>.
        /// </summary>
        QueuePath = Path,
    }

    /// <summary>
    /// Defines PI Data Archive server queue buffer configuration enumeration values.
    /// </summary>
    public enum LogicalServerBufferConfiguration
    {
        /// <summary>
        /// No such configuration.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Reports if the server is buffered.
        /// </summary>
        IsBuffered = 1,

        /// <summary>
        /// The name the AF SDK uses for IsBuffered.
        /// </summary>
        IsRpcBufferingEnabled = IsBuffered,
    }

    /// <summary>
    /// Defines PI Data Archive server queue buffer health enumeration values.
    /// </summary>
    public enum LogicalServerBufferHealth
    {
        /// <summary>
        /// No such statistic.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// This PI Data Archive's buffer queue's maximum capacity in sent events.
        /// </summary>
        QueueCapacity = 1,

        /// <summary>
        /// Total successful event writes into buffer queues, including synchronously
        /// buffered events (possibly not yet acknowledged by the PI Data Archive).
        /// </summary>
        TotalQueueWrites = 2,

        /// <summary>
        /// Unused on Windows.
        /// </summary>
        TotalQueueWritesExclusive = 3,

        /// <summary>
        /// Total event writes into queues that failed with an error.
        /// </summary>
        QueueWriteErrors = 4,

        /// <summary>
        /// Total events successfully written to archive, not including events still
        /// queued for buffering (includes TotalApiQueuedEvents).
        /// </summary>
        TotalEventsSent = 5,

        /// <summary>
        /// Total successful snapshot updates to the snapshot table. If events are buffered,
        /// the snapshot event is not posted until the buffer system posts the event,
        /// so you can see the value tick higher.
        /// </summary>
        TotalSnapshotPosts = 6,

        /// <summary>
        /// Total number of events buffered and awaiting transmission over the network.
        /// </summary>
        TotalQueuedEvents = 7,

        /// <summary>
        /// Total number of events that could not be sends to applications such as a server
        /// because the destination point was not found, a version conflict, the current
        /// user does not have a valid connection, or that the events could not be sent.
        /// No errors generated or buffer queues cannot be read.
        /// </summary>
        PointsWithPostError = 8,

        /// <summary>
        /// Total files in buffer queue folders; can grow during lengthy
        /// disconnections, shrink as they are emptied after reconnection.
        /// </summary>
        QueueFileCount = 9,

        /// <summary>
        /// Count of files in the folder set aside for buffer queues whose data could
        /// not be buffered. Set to zero when service starts. (Windows only).
        /// </summary>
        QueueResetFolderCount = 10,

        /// <summary>
        /// Number of events received by the buffer service from any client interface
        /// or the API. If the events are buffered and compressed, then
        /// EventsReceived is updated after the events are compressed, but before
        /// any more events are posted to the PI Data Archive.
        /// </summary>
        EventsReceived = 11,

        /// <summary>
        /// Number of events the buffer system has seen that arrived out of order.
        /// </summary>
        OutOfOrderEvents = 12,

        /// <summary>
        /// When queued events are compressed, the number of events that are resolved
        /// and not posted to the server because exception compression found no significant
        /// change in the data or that compression found identical updates that could reduced
        /// to a single event.
        /// </summary>
        CompressedEvents = 13,

        /// <summary>
        /// The number of points this buffer subsystem instance is managing.
        /// </summary>
        PointCount = 14,

        /// <summary>
        /// The number of points published by the PI buffer subsystem in a point table.
        /// </summary>
        PointEdits = 15,

        /// <summary>
        /// The number of points whose point cache information is being gathered by the
        /// PI buffer subsystem.
        /// </summary>
        UnresolvedCachePoints = 16,

        /// <summary>
        /// The number of events buffered into the API subsystem buffer queue
        /// (always zero for client interfaces).
        /// </summary>
        TotalApiBufferedEvents = 17,

        /// <summary>
        /// For the API node, the number of API buffer sessions active (has more items to send).
        /// Event servers and buffers buffer sessions can be in both active and offline counts.
        /// </summary>
        BufferSessionsActive = 18,

        /// <summary>
        /// For the API node, the number of API buffer sessions offline (has nothing more to send at the moment).
        /// </summary>
        BufferSessionsOffline = 19,

        /// <summary>
        /// For the API node, the total number of recognized interface instances, either active, offline,
        /// or flagged to be sent. Event servers and buffers buffer sessions can be in both active and offline counts.
        /// </summary>
        BufferSessionsTotal = 20,

        /// <summary>
        /// Events that or could not be written to queues and are instead that the buffering system wrote
        /// to an error folder.
        /// </summary>
        EventsInError = 21,

        /// <summary>
        /// Events which exhausted retries and will no longer be transmitted because they were considered invalid.
        /// </summary>
        EventsRejected = 22,

        /// <summary>
        /// Buffer health status code.
        /// </summary>
        Health = 23,

        /// <summary>
        /// The name the AF SDK uses for Health.
        /// </summary>
        Status = Health,

        /// <summary>
        /// The names the buffering manager uses for the server's health (the health of its input
        /// buffering, its overall health, the health of its host) and for its queued events.
        /// </summary>
        InputBuffering = Health,
        OverallHealthStatus = Health,
        HostInformation = Health,
        EventsInQueue = TotalQueuedEvents,
    }
}
