namespace OSIsoft.AN.Notification.Content
{
    /// <summary>
    /// Content Property for a general object
    /// </summary>
    public enum ObjectProperties
    {
        /// <summary>
        /// Name 0, ID 1 and Description 2 match the other content enums; these members carry no
        /// editor attribute.
        /// </summary>
        Name,
        ID,
        Description,
    }
}
