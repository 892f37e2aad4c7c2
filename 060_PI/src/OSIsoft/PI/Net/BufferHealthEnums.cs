namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Buffer health subsystem auto-tuning operation mode
    /// </summary>
    public enum BufferHealthAutotuneMode
    {
        /// <summary>
        /// Off
        /// </summary>
        Off = 0,

        /// <summary>
        /// Starting
        /// </summary>
        Starting = 1,

        /// <summary>
        /// Initialized
        /// </summary>
        Initialized = 2,

        /// <summary>
        /// Running
        /// </summary>
        Running = 3,

        /// <summary>
        /// Optimized
        /// </summary>
        Optimized = 4
    };

    /// <summary>
    /// Buffer health subsystem issue code
    /// </summary>
    public enum BufferHealthIssueID
    {
        /// <summary>
        /// Logical server has some issue
        /// </summary>
        GlobalLogicalServerHasIssue = 0,

        /// <summary>
        /// Failed to initialize the server
        /// </summary>
        GlobalFailedToInitializeServer = 1,

        /// <summary>
        /// Failed to get the program data path
        /// </summary>
        GlobalFailedProgramDataPath = 2,

        /// <summary>
        /// Failed to load the configuration files
        /// </summary>
        GlobalFailedToLoadConfigFiles = 3,

        /// <summary>
        /// There is a problem loading configuration files
        /// </summary>
        GlobalProblemInConfigFiles = 4,

        /// <summary>
        /// Failed to load internal files
        /// </summary>
        GlobalFailedToLoadInternalFiles = 5,

        /// <summary>
        /// Failed to start threads
        /// </summary>
        GlobalFailedToStartThreads = 6,

        /// <summary>
        /// Codes 0 to 6 are Global issues, 7 and 8 are Logical, 9 to 15 are Physical, and 16 is
        /// General. The number is the issue ID, so existing values must not change.
        /// </summary>
        LogicalPhysicalServerHasIssue = 7,

        /// <summary>
        /// Together with the member above, this is one of the two Logical codes that sit between
        /// the Global block and the Physical block.
        /// </summary>
        LogicalFailedBufferedServerList = 8,

        /// <summary>
        /// The physical server has a connection issue
        /// </summary>
        PhysicalStateNotConnected = 9,

        /// <summary>
        /// Sending to the physical server is not OK
        /// </summary>
        PhysicalStateNotSendingOk = 10,

        /// <summary>
        /// Sending to the physical server is disabled
        /// </summary>
        PhysicalStateSendingDisabled = 11,

        /// <summary>
        /// Queueing for the physical server is disabled
        /// </summary>
        PhysicalStateQueueingDisabled = 12,

        /// <summary>
        /// Error with writing the queue
        /// </summary>
        PhysicalQueueWriteError = 13,

        /// <summary>
        /// Error with reading the queue
        /// </summary>
	    PhysicalQueueReadError = 14,

	    /// <summary>
	    /// An error with posting events to the PI Server.
	    /// </summary>
	    PhysicalPostPointInPostError = 15,

	    /// <summary>
	    /// Queue capacity low.
	    /// </summary>
	    GeneralQueueLowCapacity = 16,

        /// <summary>
        /// Issue IDs of newer buffer subsystems that the buffering manager keeps out of its issue
        /// lists: state changes (entered running, entered stopped) and notices (memory usage, the
        /// default issue), not problems.
        /// </summary>
        MemoryUsage = 17,
        EnteredRunningState = 18,
        EnteredStoppedState = 19,
        Default = -1
    }
}
