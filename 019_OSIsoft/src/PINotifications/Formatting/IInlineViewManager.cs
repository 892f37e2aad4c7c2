using System.Windows.Controls;
using OSIsoft.AN.Notification;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Inline view manager Interface
    /// </summary>
    public interface IInlineViewManager
    {
        /// <summary>
        /// Show view for Any Inline Content
        /// </summary>
        /// <param name="inlineContent"></param>
        void Show(ANInlineContent inlineContent);
        /// <summary>
        /// Show View for Link Content
        /// </summary>
        /// <param name="linkContent"></param>
        void Show(ANLinkInlineContent linkContent);
        /// <summary>
        /// Inline view manager interface always should provide a factory for the notification explorer to render the inline view within the notification preview
        /// </summary>
        /// <param name="inlineContent"></param>
        /// <returns></returns>
        Control CreateInlineView(ANInlineContent inlineContent);
    }
}
