namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The current BDB migration availability details.
    /// </summary>
    public enum BatchDatabaseMigrationAvailability
    {
        /// <summary>
        /// Batch Database Migration Availability: Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Batch Database Migration is not done yet.
        /// </summary>
        MigrationNotDone,

        /// <summary>
        /// Batch Database Migration is in progress.
        /// </summary>
        MigrationInProgress,

        /// <summary>
        /// Batch Database Migration has already been completed.
        /// </summary>
        MigrationDone
    };

    /// <summary>
    /// The current BDB migration state details.
    /// </summary>
    public enum BatchDatabaseMigrationState
    {
        /// <summary>
        /// Batch Database Migration Status: Batch subsystem is starting.
        /// </summary>
        SubsystemStartup = 0,

        /// <summary>
        /// Batch Database Migration Status: Has not been migrated from AFDBD to PIBatch database.
        /// </summary>
        NotMigrated,

        /// <summary>
        /// Batch Database Migration is in ready state to start generating Batch event frames on the server.
        /// </summary>
        Ready,

        /// <summary>
        /// Batch Database Migration Status: PI System Event Robot(PIEventRobot) has insufficient permissions to generate BDB events. 
        /// </summary>
        InsufficientPermissions,

        /// <summary>
        /// Batch Database Migration Status: Subsystem waiting for PI to generate BDB Events. Waiting for PI Datapipe to copy events from Outbox queue to persistent queue outbox2, waiting for PIServerSubsys to read events from outbox queue into pipe, 
        /// </summary>
        AwaitingBDBEvents,

        /// <summary>
        /// Batch Database Migration Status: PI System Event Robot (PIEventRobot) is generating BDB events.
        /// </summary>
        GeneratingBDBEvents,

        /// <summary>
        /// Batch Database Migration Status: Generating B.D.B events has been stopped by user.
        /// </summary>
        BDBEventGenerationInterrupted,

        /// <summary>
        /// Batch Database Migration Status: Generated all Batch event frames from BDB database. Started checking if SDK out queue processed all records.
        /// </summary>
        FinishedGeneratingBDBEventsSuccessful,

        /// <summary>
        /// Batch Database Migration Status: Batch event frames have been generated but an error has occurred.
        /// </summary>
        MigrationFailed,

        /// <summary>
        /// Batch Database Migration Status: Generating B.D.B events frames successful. Waiting for SDK to send Batch event frame creates to PIAFService subsystem.
        /// </summary>
        GeneratingEventFrames,

        /// <summary>
        /// Batch Database Migration Status: Batch subsystem validating that SDK out queue has no more events. Checking with SDK if all event frames are generated.
        /// </summary>
        FinishedMigration,

        /// <summary>
        /// Batch Database Migration Status: The event generation has been interrupted, but creating event frames successfully.
        /// </summary>
        EventFrameGenerationInterrupted,

        /// <summary>
        /// Batch Database Migration Status: B.D.B event migration is restarting thereby deleting B.D.B database and re-generate Batch event frames.
        /// </summary>
        ForceRemigration,

        /// <summary>
        /// Batch Database Migration Status: Current state is unknown.
        /// </summary>
        UnknownState
    };
}
