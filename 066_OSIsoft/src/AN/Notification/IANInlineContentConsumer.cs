/*
 * Contract for receiving content data, with an optional UI update, and refreshing.
 */
namespace OSIsoft.AN.Notification
{
    internal interface IANInlineContentConsumer
    {
        void Refresh();

        void SetContents(UI.WPF.ContentData contentData, bool updateUI);
    }
}
