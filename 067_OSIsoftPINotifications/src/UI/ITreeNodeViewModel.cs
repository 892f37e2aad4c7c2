namespace OSIsoft.PINotifications.UI
{
    using System.Windows.Media;

    /// <summary>
    /// View model to be used in the display of subscriptions.
    /// </summary>
    public interface ITreeNodeViewModel
    {
        /// <summary>
        /// The name of the notificaiton rule subscriber.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The image source.
        /// </summary>
        ImageSource Icon { get; }
    }
}
