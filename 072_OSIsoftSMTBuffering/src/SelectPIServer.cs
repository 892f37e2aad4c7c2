/*
 * Wraps a ConnectionEntity with a selection flag for data binding and raises change notification
 * when that flag changes.
 */
using System;
using System.ComponentModel;
using OSIsoft.PI.Configuration;

namespace OSIsoft.SMT.Buffering
{
    public class SelectPIServer : INotifyPropertyChanged
    {
        private bool _isSelected;

        public SelectPIServer()
        {
        }

        public SelectPIServer(ConnectionEntity connection)
        {
            Connection = connection;
        }

        public ConnectionEntity Connection { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the same value raises no notification.
                if (value == _isSelected) return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        #region INotifiyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        [Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            Action method = () =>
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (null != handler) handler(this, new PropertyChangedEventArgs(name));
            };

            // Raising goes through Globals.RunOnUIThread instead of calling the handler directly.
            Globals.RunOnUIThread(method);
        }

        #endregion
    }
}
