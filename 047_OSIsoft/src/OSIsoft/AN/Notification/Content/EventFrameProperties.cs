/*
 * Numbers event frame properties: object fields at 0–2, Path at 1000, and time, severity and
 * trigger details from 2001.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum EventFrameProperties
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = 1000,
        StartTime = 2001,
        EndTime = 2002,
        TriggerTime = 2003,
        Severity = 2004,
        TriggerName = 2005,
        TriggerExpression = 2006
    }
}
