namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Property type of Web Service Content
    /// </summary>
    public enum WebServiceContentValueType
    {
        /// <summary>
        /// Property is Content
        /// </summary>
        Content,
        /// <summary>
        /// Property is Value
        /// </summary>
        Value
    }
}
