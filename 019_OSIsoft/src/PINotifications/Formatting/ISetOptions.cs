namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Interface to pass the additional data to Inline Content Views
    /// </summary>
    public interface ISetOptions
    {
        /// <summary>
        /// This API can be used to pass additional data to the Inline Content View
        /// </summary>
        /// <param name="additionalData">Additional data the view needs</param>
        void SetOptions(string additionalData);

        /// <summary>
        /// This API tells the inline view has been opened
        /// </summary>
        void SetOpened();

        /// <summary>
        /// This API sets whether the View is ReadOnly or not
        /// </summary>
        /// <param name="value"></param>
        void SetIsReadOnly(bool value);
    }
}
