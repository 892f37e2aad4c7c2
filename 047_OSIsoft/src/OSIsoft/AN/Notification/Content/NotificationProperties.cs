/*
 * Numbers notification properties; EvaluationTime 2003 and EscalationLevel 2006 reuse the codes
 * EventFrameProperties gives TriggerTime and TriggerExpression.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum NotificationProperties
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = 1000,
        EvaluationTime = 2003,
        EscalationLevel = 2006,
        IsFromTemplate = 4000
    }
}
