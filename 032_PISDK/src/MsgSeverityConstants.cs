namespace PISDK
{
    /// <summary>
    /// The kinds of message a program sends to the message log (MessageLog2.SendLogMessage).
    /// </summary>
    public enum MsgSeverityConstants
    {
        sevEvent = 1
    }
}
