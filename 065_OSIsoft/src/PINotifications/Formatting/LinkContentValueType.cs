/*
 * Selects whether a link resolves to content or to a value.
 */
namespace OSIsoft.PINotifications.Formatting
{
    public enum LinkContentValueType
    {
        Content,
        Value,
    }
}
