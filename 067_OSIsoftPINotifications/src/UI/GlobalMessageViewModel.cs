using OSIsoft.PINotifications.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model for editing the global message formats
    /// </summary>
    public class GlobalMessageViewModel : ViewModelBase, IMessageViewModel
    {
        private ObservableCollection<MessageFormatViewModel> _formats;
        private MessageFormatViewModel _selectedFormat;
        private Visibility _formatsListVisibility;

        /// <summary>
        /// Constructs the view model from a message format manager
        /// </summary>
        /// <param name="manager">The manager that holds the message formats</param>
        public GlobalMessageViewModel(IMessageFormatManager manager)
        {
            GlobalMessageFormatManager = manager;
            // Only listed formats are shown, read-only ones first and then by name, so the
            // built-in formats stay at the top of the list.
            _formats = new ObservableCollection<MessageFormatViewModel>(
                GlobalMessageFormatManager.GetFormats().Where(f => f.IsListed).OrderByDescending(f => f.IsReadOnly).ThenBy(f => f.Name));
            // Going through the SelectedFormat setter rather than the field makes the first format
            // load its data before the view binds to it.
            if (_formats.Count > 0) { SelectedFormat = _formats[0]; }
            // The Email delivery channel id doubles as the id of the default format, which is why
            // EffectiveDefaultFormatId returns it and deletion compares against it.
            DefaultDeliveryChannelId = OSIsoft.PINotifications.Internal.DeliveryChannelIDs.Email;
            SaveFormatsCommand = new DelegateCommand<object>(HandleSaveFormats, CanExecuteSaveFormats);
            FormatsListVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Command to save the message formats
        /// </summary>
        public DelegateCommand<object> SaveFormatsCommand { get; private set; }

        /// <summary>
        /// Manager of the global message formats
        /// </summary>
        public IMessageFormatManager GlobalMessageFormatManager { get; private set; }

        /// <summary>
        /// Delivery channel used for new formats; defaults to Email
        /// </summary>
        public Guid DefaultDeliveryChannelId { get; set; }

        /// <summary>
        /// Collection of message formats
        /// </summary>
        public ObservableCollection<MessageFormatViewModel> Formats
        {
            get { return _formats; }
        }

        /// <summary>
        /// Selected FormatViewModel
        /// </summary>
        public MessageFormatViewModel SelectedFormat
        {
            get { return _selectedFormat; }
            set
            {
                // The outgoing format is saved before the new one is loaded, so switching
                // selection never drops unsaved edits.
                if (_selectedFormat != null)
                {
                    _selectedFormat.Save();
                }
                LoadViewModel(value);
                _selectedFormat = value;
                OnPropertyChanged("SelectedFormat");
                // Contents is assigned after construction, so it is still null during the
                // selection made in the constructor.
                if (Contents != null)
                {
                    Contents.UpdateCanEdit();
                }
            }
        }

        /// <summary>
        /// Determines if the formats list box is displayed.
        /// </summary>
        public Visibility FormatsListVisibility
        {
            get { return _formatsListVisibility; }
            set { this.SetAndRaise(ref _formatsListVisibility, value, "FormatsListVisibility"); }
        }

        /// <summary>
        /// Id of the message format to display by default in the Notification Registration
        /// </summary>
        public Guid EffectiveDefaultFormatId
        {
            get
            {
                return DefaultDeliveryChannelId;
            }
        }

        /// <summary>
        /// Notification Content Control View Model
        /// </summary>
        public INotificationContentControlViewModel Contents { get; set; }

        /// <summary>
        /// Determines if the subject and content text boxes are read only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                // This throws when no format is selected, so it is only meaningful while the list
                // is not empty.
                return !_selectedFormat.Context.PISystem.Security.CanWrite;
            }
        }

        /// <summary>
        /// Displays the reason why the subject format and content format are read-only
        /// </summary>
        public string ReadOnlyReason
        {
            get
            {
                if (IsReadOnly)
                {
                    return LocalizedResources.N_SelectedFormatReadOnly;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Command to add a new format
        /// </summary>
        public ICommand NewFormatCommand
        {
            get
            {
                // A new command instance is built on every get, so bindings receive a fresh object
                // each time the property is read.
                return new DelegateCommand((o) => NewFormat(DefaultDeliveryChannelId));
            }
        }

        /// <summary>
        /// Command to delete a message format
        /// </summary>
        public ICommand DeleteFormatCommand
        {
            get
            {
                // The default format cannot be deleted, because its id equals the default delivery
                // channel id.
                return new DelegateCommand<MessageFormatViewModel>(df => DeleteFormat(df),
                        df => df != null && !df.IsReadOnly && df.Id != DefaultDeliveryChannelId);
            }
        }

        /// <summary>
        /// Command to copy the selected format
        /// </summary>
        public ICommand CopyFormatCommand
        {
            get
            {
                return new DelegateCommand<MessageFormatViewModel>(df => CopyFormat(df), df => df != null);
            }
        }

        /// <summary>
        /// Save the message formats from the GlobalMessageFormatManager
        /// </summary>
        public void HandleSaveFormats(object obj)
        {
            // Saving closes the window passed as the command parameter, so the parameter has to be
            // the owning Window.
            GlobalMessageFormatManager.Save();
            (obj as Window).Close();
        }

        /// <summary>
        /// Determines whether the save command can run; it always can.
        /// </summary>
        public bool CanExecuteSaveFormats(object obj)
        {
            return true;
        }

        /// <summary>
        /// Adds a new message format
        /// </summary>
        public MessageFormatViewModel NewFormat(Guid deliveryChannelId)
        {
            var newFormat = GlobalMessageFormatManager.NewFormat(GetUniqueName(null), deliveryChannelId);
            // A new format that is not listed is still created in the manager but is neither shown
            // nor selected.
            if (newFormat.IsListed)
            {
                _formats.Add(newFormat);
                SelectedFormat = newFormat;
            }
            return newFormat;
        }

        /// <summary>
        /// Deletes a message format
        /// </summary>
        public void DeleteFormat(MessageFormatViewModel vm)
        {
            var index = _formats.IndexOf(vm);
            if (index != -1)
            {
                // Selection moves to the previous item, or to the second item when the first one
                // is deleted; for example, deleting index 0 selects index 1 and deleting index 3
                // selects index 2.
                var preIndex = (index - 1 >= 0) ? index - 1 : 1;
                // The selection is changed before removal so the setter saves the leaving format
                // while it is still in the list. With only one format, nothing is selected.
                SelectedFormat = preIndex < _formats.Count ? _formats[preIndex] : null;
            }
            _formats.Remove(vm);

            // The view model is removed from the list first and then from the manager.
            GlobalMessageFormatManager.DeleteFormat(vm);
        }

        /// <summary>
        /// Copies a message format
        /// </summary>
        public MessageFormatViewModel CopyFormat(MessageFormatViewModel vm)
        {
            var copy = GlobalMessageFormatManager.CopyFormat(vm, GetUniqueName(vm.Name));
            if (copy.IsListed)
            {
                _formats.Add(copy);
                SelectedFormat = copy;
            }
            return copy;
        }

        private void LoadViewModel(MessageFormatViewModel formatViewModel)
        {
            if (formatViewModel != null)
            {
                formatViewModel.Load();
            }
        }

        /// <summary>
        /// The counter starts at 1 and increases until no listed format has the candidate name. For
        /// example, with "New - 1" already taken, the result is "New - 2". Copies use the pattern
        /// "&lt;name&gt; - &lt;Copy&gt;&lt;n&gt;". Only listed formats are checked.
        /// </summary>
        private string GetUniqueName(string name)
        {
            var counter = 0;
            var exists = true;
            while (exists)
            {
                counter++;
                exists = false;
                foreach (var messageFormatVM in _formats)
                {
                    if (name == null)
                    {
                        if (messageFormatVM.Name == string.Format("{0} - {1}", LocalizedResources.N_NewFormatName, counter))
                        {
                            exists = true;
                            break;
                        }
                    }
                    else
                    {
                        if (messageFormatVM.Name == string.Format("{0} - {1}{2}", name, LocalizedResources.N_Copy, counter))
                        {
                            exists = true;
                            break;
                        }
                    }
                }
            }
            if (name == null)
            {
                return string.Format("{0} - {1}", LocalizedResources.N_NewFormatName, counter);
            }
            else
            {
                return string.Format("{0} - {1}{2}", name, LocalizedResources.N_Copy, counter);
            }
        }
    }
}
