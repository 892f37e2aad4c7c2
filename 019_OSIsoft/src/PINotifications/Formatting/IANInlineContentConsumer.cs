using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Receives content data and refresh requests for inline content.
    /// </summary>
    public interface IANInlineContentConsumer
    {
        /// <summary>
        /// Refreshes Inline Content
        /// </summary>
        /// <param name="isReadOnly"></param>
        void Refresh(bool isReadOnly);
        /// <summary>
        /// Sets contents for Inline Content Control
        /// </summary>
        /// <param name="contentData"></param>
        /// <param name="updateUI"></param>
        void SetContents(ContentData contentData, bool updateUI);
    }
}
