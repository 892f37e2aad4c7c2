/*
 * Numbers element template properties with the same values ElementProperties uses.
 */
namespace OSIsoft.AN.Notification.Content
{
    internal enum ElementTemplateProperties
    {
        Name = 0,
        ID = 1,
        Description = 2,
        Path = 1000,
        FullPath = 1001
    }
}
