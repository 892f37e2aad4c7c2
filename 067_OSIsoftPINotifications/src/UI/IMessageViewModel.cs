/*
 * View-model contract for message formats: the format list and selection, read-only state with its
 * reason, the effective default format id, commands to add, delete and copy formats, and the
 * content editor.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using OSIsoft.AF;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    public interface IMessageViewModel
    {
        Guid DefaultDeliveryChannelId { get; }
        string ReadOnlyReason { get; }
        Guid EffectiveDefaultFormatId { get; }

        ObservableCollection<MessageFormatViewModel> Formats { get; }

        MessageFormatViewModel SelectedFormat { get; set; }
        Visibility FormatsListVisibility { get; set; }
        bool IsReadOnly { get; }

        ICommand NewFormatCommand { get; }
        ICommand DeleteFormatCommand { get; }
        ICommand CopyFormatCommand { get; }

        /// <summary>
        /// Settable so the content view model can be swapped.
        /// </summary>
        INotificationContentControlViewModel Contents { get; set; }

    }
}
