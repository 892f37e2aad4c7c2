namespace SetupDialogs
{
    // Indicates whether this is a pre install or post install custom action that's
    // calling this method (managed qt.exe utility) 
    public enum Caller
    {
        /// <summary>
        /// Unknown is the default value of an uninitialized Caller.
        /// </summary>
        Unknown,
        PreInstallTasks,
        PostInstallTasks
    }
}
