/*
 * Numbers the name, ID and description codes 0–2 that most other property enums repeat.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum ObjectProperties
    {
        Name = 0,
        ID = 1,
        Description = 2
    }
}
