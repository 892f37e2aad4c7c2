using System;
using System.Windows;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// View model that provides details about errors in content control editing.
    /// </summary>
    public class ErrorFallbackEditorViewModel : ViewModelBase
    {
        private Exception _exception;
        private string _message;

        /// <summary>
        /// Creates a new instance of the ErrorFallbackEditorViewModel class.
        /// </summary>
        public ErrorFallbackEditorViewModel()
        {
            // The exception text is appended only when one was stored. Without one, only the
            // message is copied.
            CopyDetails = new DelegateCommand(o => Clipboard.SetText(_exception == null ? Message : Message + " " + _exception.ToString()));
            // Until SetException is called, the message stays at this default.
            Message = "No details were provided.";
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { SetAndRaise(ref _message, value); }
        }

        /// <summary>
        /// Gets the commande to copy exception details.
        /// </summary>
        public DelegateCommand CopyDetails { get; set; }


        /// <summary>
        /// Stores the exception and message for display and use.
        /// </summary>
        /// <param name="e">The exception that occurred.</param>
        /// <param name="message">The message to display.</param>
        public void SetException(Exception e, string message)
        {
            _exception = e;
            Message = message;
        }
    }
}
