/*
 * Notification support for an object: a support flag, a ValidationResult gate, a
 * create-and-navigate command and an event frame template.
 */
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
    internal interface INotificationLink
    {
        bool IsNotificationSupported { get; }

        ValidationResult CanCreateNotification { get; }

        ICommand CreateNotificationAndNavigateCommand { get; }

        AFElementTemplate EventFrameTemplate { get; }
    }
}
