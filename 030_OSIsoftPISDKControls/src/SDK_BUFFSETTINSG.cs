namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// The buffering settings of the PI SDK's environment options that SDKBuffSetup reads and
    /// writes; each stands for one option name of PISDKBufferingConfig.
    /// </summary>
    internal enum SDK_BUFFSETTINSG
    {
        BUFFERED,
        NOPISDKBUFFERING,
        BUFFEREDSERVER,
        CURRENTBUFFEREDSERVER,
        OPENDELAYSECS,
        RECOVERDELAYSECS,
        BUFFERCONFIGERRORS
    }
}
