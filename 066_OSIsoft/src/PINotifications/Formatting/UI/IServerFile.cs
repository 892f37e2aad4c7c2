namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// File held by the currently hosting environment.
    /// </summary>
    public interface IServerFile
    {
        /// <summary>
        /// Uploads file to hosting control.
        /// </summary>
        /// <param name="fileName">Path to file.</param>
        void Upload(string fileName);
    }
}
