/*
 * Numbers element properties: name, ID and description at 0–2, paths at 1000–1001.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum ElementProperties
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = 1000,
        FullPath = 1001
    }
}
