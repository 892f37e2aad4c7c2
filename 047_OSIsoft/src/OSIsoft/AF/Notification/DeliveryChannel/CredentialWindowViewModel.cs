using System;
using System.Net;
using System.Security;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The user name and password that the format editor retries a web-service description with
    /// after the service refused the signed-in user.
    /// </summary>
    public class CredentialWindowViewModel : ViewModelBase
    {
        private string _userName;
        private SecureString _securePassword;

        public string UserName
        {
            get { return _userName; }
            set { SetAndRaise(ref _userName, value); }
        }

        public SecureString SecurePassword
        {
            get { return _securePassword; }
            set { SetAndRaise(ref _securePassword, value); }
        }

        /// <summary>
        /// Set by the window: closes it as confirmed.
        /// </summary>
        public Action CloseAction { get; set; }

        /// <summary>
        /// The entered credentials, or null while no user name is entered.
        /// </summary>
        internal ICredentials ServiceCredentials
        {
            get { return string.IsNullOrEmpty(UserName) ? null : new NetworkCredential(UserName, SecurePassword); }
        }
    }
}
