/*
 * Supplies a warning row for an AF link connection failure: Message is empty unless
 * PIaflinkHelper's cached connection message indicates a failure, MessageImage renders the system
 * warning icon at 16 by 16, and AutomationId gives UI automation a fixed identifier.
 */
namespace SetupDialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Interop;
    using SetupDialogs.DataArchive;

    public class PI3AFlinkConnectionFailureReportItemViewModel : INotifyPropertyChanged
    {
        private readonly WizardViewModel _mWizard;

        public PI3AFlinkConnectionFailureReportItemViewModel(WizardViewModel wizard)
        {
            _mWizard = wizard;
        }
		
        public string Message
        {
            get
            {
                // Read from cached state on every get, so the text follows whatever the helper
                // last cached.
                if (!PIaflinkHelper.IsCachedMessageIndicativeOfConnectionFailure())
                {
                    return string.Empty;
                }
                return PIaflinkHelper.GetCachedConnectionMessage().Message;
            }
        }

        public BitmapSource MessageImage
        {
            get
            {
                // A new bitmap is built on each read; Int32Rect.Empty takes the whole icon as the
                // source area.
                return Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(16, 16));
            }
        }

        public string AutomationId
        {
            get
            {
                return "AfLinkConnectionErrorMessage";
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            Action action = () =>
            {
                var handler = this.PropertyChanged;

                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            // Raising goes through the wizard's UI-thread dispatch, so the handler runs on the UI
            // thread.
            this._mWizard.RunOnUIThread(action);
        }

        #endregion
    }
}
