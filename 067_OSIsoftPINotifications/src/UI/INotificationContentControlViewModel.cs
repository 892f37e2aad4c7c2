/*
 * Describes the content editor state: available and selected content objects, context objects, and
 * edit permission with its reason, plus UpdateCanEdit.
 */
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{
    public interface INotificationContentControlViewModel
    {
        IList<ContentObjectViewModel> ContentObjects { get; }
        IList<object> SelectedContents { get; }
        IPISystemExplorerContext PISystemExplorerContext { get; }
        EventFrameContext EventFrameContext { get; }
        bool CanEdit { get; }
        string CannotEditReason { get; }
        void UpdateCanEdit();
    }
}
