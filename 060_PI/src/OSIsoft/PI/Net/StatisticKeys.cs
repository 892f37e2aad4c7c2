namespace OSIsoft.PI.Net
{
    // The keys of the statistics and settings collections; each collection maps the names the
    // server reports to these values.

    /// <summary>
    /// The counters and states of one physical server in the buffer health.
    /// </summary>
    public enum PhysicalServerBufferHealth
    {
        Unknown = 0,
        AutotuneCountdownToRestart = 1,
        AutotuneEventsPerSendUpperLimit = 2,
        AutotuneLastOptimizedLowestEventsPending = 3,
        AutotuneLastOptimizedLowestQueueFileCount = 4,
        AutoTuneMode = 5,
        AutotuneOptimizationCheckTimer = 6,
        AutotuneOptimizationStep = 7,
        AutotuneOptimizedEventsPerSend = 8,
        AutotuneSendErrorRecoveryMode = 9,
        AutotuneTrialEventsPerSecond = 10,
        AutotuneTrialEventsPerSend = 11,
        Health = 12,
        LastSuccessfulSendTime = 13,
        PointsWithPostError = 14,
        TotalQueueWrites = 15,
        PostCurrentEventsPerSend = 16,
        PostSendMode = 17,
        PostTimeToPeek = 18,
        PostTimeToSeek = 19,
        PostTimeToSeekSendPeek = 20,
        PostTimeToSend = 21,
        QueueCapacity = 22,
        QueueFileCount = 23,
        QueueResetFolderCount = 24,
        QueueWriteErrors = 25,
        StateIsConnected = 26,
        StateIsQueueEnabled = 27,
        StateIsSendingOK = 28,
        StateIsSendingEnabled = 29,
        StateIsStopped = 30,
        TotalEventsSent = 31,
        TotalQueuedEvents = 32,
        TotalQueueWritesExclusive = 33,
        TotalSnapshotPosts = 34,
        Status = 35,
        // The names the buffering manager reads: the health and queued events the collection
        // holds, and its state flags; IsPIOK has no counterpart in the health the subsystem reports.
        InputBuffering = Health,
        EventsInQueue = TotalQueuedEvents,
        OverallHealthStatus = Health,
        IsConnected = StateIsConnected,
        IsPIOK = 40,
        IsSendingOK = StateIsSendingOK,
        IsSendingEnabled = StateIsSendingEnabled
    }

    /// <summary>
    /// The settings of one physical server in the buffer configuration.
    /// </summary>
    public enum PhysicalServerBufferConfiguration
    {
        Unknown = 0,
        AuthenticationOptions = 1,
        AutoTune = 2,
        ConfiguredQueuePath = 3,
        IsBuffered = 4,
        ConnectionTimeout = 5,
        MaxPostRate = 6,
        OptimizationTriggerEventsPending = 7,
        OptimizationTriggerQueueNotEmptyTime = 8,
        Path = 9,
        Port = 10,
        PostRateSmoothTime = 11,
        PostTimeout = 12,
        QueueSize = 13,
        RegistrationTimeout = 14,
        RetryRate = 15,
        SendRate = 16,
        EventsPerSendTolerance = 17,
        QueuePageSize = 18,
        PointErrorIgnoreList = 19,
        IsRpcBufferingEnabled = 20,
        QueuePath = 21
    }

    /// <summary>
    /// The values of one buffer session with a physical server.
    /// </summary>
    public enum PhysicalServerBufferSession
    {
        Unknown = 0,
        ServerID = 1,
        StateString = 2,
        State = 3,
        StateCode = 4,
        TotalEventsSent = 5,
        QueuedEvents = 6,
        SnapshotPosts = 7,
        SuccessfulConnections = 8,
        FirstConnectionTime = 9,
        LastRegistrationTime = 10,
        RegistrationID = 11,
        OSPrincipals = 12,
        PIIdentities = 13,
        AuthenticationType = 14,
        LastSendTime = 15,
        Identity = 16
    }

    /// <summary>
    /// The values of one point error a physical server reported to the buffer.
    /// </summary>
    public enum PhysicalServerBufferPointError
    {
        Unknown = 0,
        Status = 1,
        Time = 2,
        Count = 3,
        PIStatus = 4,
        UpdateTime = 5,
        Occurrences = 6,
        ErrorStatus = 7,
        FirstErrorTime = 8,
        ErrorsSinceFirstError = 9
    }

    /// <summary>
    /// The values the network manager reports for one connection.
    /// </summary>
    public enum PIConnectionStatistic
    {
        Unknown = 0,
        ID = 1,
        BytesReceived = 2,
        BytesSent = 3,
        ConnectedTime = 4,
        ConnectionStatus = 5,
        ConnectionType = 6,
        NetworkType = 7,
        ElapsedTime = 8,
        Identity = 9,
        IsStandalone = 10,
        IsTCPListenerOpen = 11,
        LastCallTime = 12,
        MessageReceived = 13,
        MessageSent = 14,
        ReceiveErrors = 15,
        SendErrors = 16,
        Name = 17,
        OperatingSystemName = 18,
        OperatingSystemVersion = 19,
        OperatingSystemBuild = 20,
        OSUser = 21,
        PeerName = 22,
        PeerAddress = 23,
        PeerPort = 24,
        PINetManagerVersion = 25,
        PIPath = 26,
        ProcessID = 27,
        ProtocolVersion = 28,
        RegisteredAppName = 29,
        RegisteredAppType = 30,
        RegisteredAppID = 31,
        APIConnectionCount = 32,
        SDKConnectionCount = 33,
        ServerID = 34,
        TotalConnectionCount = 35,
        Trust = 36,
        User = 37
    }

    /// <summary>
    /// The values the update manager reports about itself.
    /// </summary>
    public enum PIUpdateManagerStatistic
    {
        Unknown = 0,
        NumberOfConsumers = 1,
        NumberOfSignups = 2,
        UpdatesFromProducers = 3,
        UpdatesToConsumers = 4,
        QueuedUpdates = 5,
        MaximumQueuedUpdates = 6,
        UpdatesLost = 7,
        ConsumerGetEventsCalls = 8,
        NumberOfProducers = 9,
        ReauthorizeListCount = 10,
        GlobalEventQueueInOverflow = 11,
        PersistentConsumerTimeout = 12,
        GetEventsSizeThreshold = 13,
        TotalUpdateQueueMaximumCount = 14,
        GlobalEventQueueThresholdCount = 15,
        SmallConsumerQueueThresholdCount = 16,
        ConsumerQueueMaximumCount = 17,
        GlobalInMemoryEventCount = 18,
        MaximumEventCount = 19,
        AllTimeMaximumEventCount = 20
    }

    /// <summary>
    /// The values the snapshot subsystem reports about itself.
    /// </summary>
    public enum SnapshotStatistic
    {
        Unknown = 0,
        PointCount = 1,
        Events = 2,
        OutOfOrderEvents = 3,
        EventReads = 4,
        EventsSentToQueue = 5,
        EventsInQueue = 6,
        OverFlowQueues = 7,
        Queues = 8,
        TotalOverFlowEvents = 9,
        EstimatedRemainingCapacity = 10,
        EventsInPrimaryQueue = 11
    }

    /// <summary>
    /// The values reported for one thread of a subsystem.
    /// </summary>
    public enum PIThreadDetail
    {
        Unknown = 0,
        Priority = 1,
        TimeInQueue = 2,
        State = 3,
        StartTime = 4,
        TaskName = 5,
        RPCExtras = 6,
        PointID = 7,
        LastTime = 8,
        Duration = 9,
        CurrentTime = 10,
        ConnectionID = 11,
        Calls = 12,
        Handle = 13,
        HandleHighBits = 14,
        Archiving = 15,
        ThrottleLevel = 16,
        Reading = 17
    }

    /// <summary>
    /// Why a connection that prefers the primary member runs on another one, and whether it goes back.
    /// </summary>
    public enum PreferPrimaryFeature
    {
        SwitchRoleForRequirePrimary = 0,
        NoFailback = 1,
        Failback = 2
    }
}
