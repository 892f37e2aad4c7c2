namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Selects value provider based on the custom logic
    /// Different implementations could implement this interface to provide different attribute value selection options
    /// </summary>
    public interface IAttributeValueProviderSelector
    {
        /// <summary>
        /// Gets attribute value provider
        /// </summary>
        IAttributeValueProvider GetValueProvider();
    }
}
