namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// The kind of client whose servers are buffered: the names the buffering manager program
    /// passes (PI_SDK, PI_API, ACE_API, Other_API) stand for the server lists the wizard offers.
    /// </summary>
    public enum PIConnectionTypes
    {
        None = 0,
        Interface = 1,
        PIACE = 2,
        Other = 3,
        PI_SDK = None,
        PI_API = Interface,
        ACE_API = PIACE,
        Other_API = Other
    }

    /// <summary>
    /// The state shown for a server or drive; larger values are worse.
    /// </summary>
    public enum ConnectionStatusType
    {
        Good,
        Warning,
        Bad
    }

    /// <summary>
    /// Whether a detail row of the status display is collapsed (arrow right) or expanded (arrow down).
    /// </summary>
    public enum ArrowState
    {
        Right,
        Down
    }

    /// <summary>
    /// The outcome of waiting for the buffer subsystem service to answer after it was (re)started.
    /// </summary>
    public enum PIBufssServiceResponseStatus
    {
        NotStarted,
        Waiting,
        Success,
        Fail,
        Abort
    }

    /// <summary>
    /// The settings the buffering settings window shows, global ones and per server.
    /// </summary>
    public enum ServerSettingType
    {
        GlobalBuffering,
        GlobalRegCheckInterval,
        GlobalFlushCycle,
        GlobalPauseRate,
        GlobalQueueCapacitySamplePeriod,
        GlobalQueueCapacityWarningPeriod,
        GlobalQueueCapacityErrorPeriod,
        ServerQueueSize,
        ServerQueuePageSize,
        ServerConnectionTimeout,
        ServerPostTimeout,
        ServerRegistrationTimeout,
        ServerMaxPostRate,
        ServerRetryRate,
        ServerSendRate,
        ServerOptimizationTriggerEvents,
        ServerOptimizationTriggerQueueNotEmpty,
        ServerPostRateSmoothTime,
        ServerPointErrorsToIgnore
    }

    /// <summary>
    /// The level of a node of the settings tree.
    /// </summary>
    public enum SettingsNodeType
    {
        Global,
        Collective,
        Member
    }

    /// <summary>
    /// How a setting is shown: as a number, as the buffering on/off choice, as a list of point
    /// errors, or not at all.
    /// </summary>
    public enum ServerSettingDisplayTemplate
    {
        Number,
        BufferingOnOff,
        PointErrors,
        HiddenField
    }

    /// <summary>
    /// The unit of a setting's value.
    /// </summary>
    public enum ServerSettingUnitType
    {
        None,
        Seconds,
        Milliseconds,
        Megabytes,
        Kilobytes,
        Events,
        EventsPerSecond,
        OnOff
    }

    /// <summary>
    /// An item of the buffering status display: the whole buffer subsystem, a server or a member.
    /// </summary>
    public interface IServerItem
    {
        string Name { get; }

        ServerView Parent { get; }

        System.Collections.ObjectModel.ObservableCollection<ServerView> Servers { get; }

        ConnectionStatusType ConnectionStatus { get; set; }

        string BufferingStatusDescription { get; set; }

        string TotalEventsSent { get; set; }

        string EventsInQueue { get; set; }

        string QueueCapacity { get; set; }

        System.Collections.Generic.Queue<System.Tuple<uint, System.DateTime>> SessionEventsSent { get; set; }

        ArrowState BufferingStatusArrow { get; set; }

        ArrowState EventsInQueueArrow { get; set; }

        ArrowState TotalEventsSentArrow { get; set; }

        ArrowState RemainingCapacityArrow { get; set; }
    }

    /// <summary>
    /// An item whose remaining-capacity details can be collapsed and expanded.
    /// </summary>
    public interface IRemainingCapacityArrow
    {
        ArrowState RemainingCapacityArrow { get; set; }
    }

    /// <summary>
    /// A node of the buffering settings tree.
    /// </summary>
    public interface IBufferSettingsBasic
    {
        string Name { get; }

        SettingsNodeType NodeType { get; }

        System.Collections.Generic.List<IBufferSettingsBasic> Members { get; set; }
    }

}

namespace OSIsoft.SMT.Buffering.Extensions
{
    /// <summary>
    /// Helpers of the buffering manager for its own types.
    /// </summary>
    public static class ArrowStateExtensions
    {
        /// <summary>
        /// The other state: a click on an arrow expands a collapsed row and collapses an expanded one.
        /// </summary>
        public static ArrowState Flip(this ArrowState state)
        {
            return state == ArrowState.Right ? ArrowState.Down : ArrowState.Right;
        }
    }
}
