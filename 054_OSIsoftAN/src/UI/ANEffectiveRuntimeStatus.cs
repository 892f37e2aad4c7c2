/*
 * States an effective runtime status can take; Unknown is value zero and therefore the default,
 * while None is a separate, later member.
 */
namespace OSIsoft.AN.UI
{
    internal enum ANEffectiveRuntimeStatus
    {
        Unknown,
        Running,
        Enabled,
        EnabledToRun,
        Stopping,
        Starting,
        Disabled,
        Stopped,
        Error,
        None,
        NotReady,
        New,
        Warning,
        Suspended
    }
}
