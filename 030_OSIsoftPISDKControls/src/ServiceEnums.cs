namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// The numbers the service control manager functions take and give (see ServiceFunctions):
    /// the Win32 values, so that they pass to those functions unchanged.
    /// </summary>
    public enum ServiceType : uint
    {
        Win32OwnProcess = 0x10,
        NoChange = 0xFFFFFFFF
    }

    /// <summary>A service's state as the service control manager reports it; NotFound for no such service.</summary>
    public enum ServiceState
    {
        NotFound = 0,
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4
    }

    public enum ServiceStartType : uint
    {
        BootStart = 0,
        SystemStart = 1,
        AutoStart = 2,
        DemandStart = 3,
        Disabled = 4,
        NoChange = 0xFFFFFFFF
    }

    public enum ServiceErrorControl : uint
    {
        Normal = 1,
        NoChange = 0xFFFFFFFF
    }

    [System.Flags]
    public enum ServiceRights
    {
        QueryConfig = 0x1,
        ChangeConfig = 0x2,
        QueryStatus = 0x4,
        Start = 0x10,
        Stop = 0x20,
        StandardRightsRequired = 0xF0000
    }

    [System.Flags]
    public enum ServiceManagerRights
    {
        Connect = 0x1,
        CreateService = 0x2
    }

    public enum ServiceControl
    {
        Stop = 1
    }

    /// <summary>The Win32 error numbers the callers test for.</summary>
    public enum SystemErrorCode
    {
        ERROR_ACCESS_DENIED = 5
    }
}
