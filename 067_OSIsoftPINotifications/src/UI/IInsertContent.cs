namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// context loaded plugin interface
    /// </summary>
    public interface IInsertContent
    {
        /// <summary>
        /// inserts content into the message
        /// </summary>
        /// <param name="content">token string of <see cref="OSIsoft.AF.Notification.ANContentObject"/></param>
        void InsertContent(object content);
    }
}
