/*
 * Selects whether a web service resolves to content or to a value.
 */
namespace OSIsoft.PINotifications.Formatting
{
    public enum WebServiceContentValueType
    {
        Content,
        Value,
    }
}
