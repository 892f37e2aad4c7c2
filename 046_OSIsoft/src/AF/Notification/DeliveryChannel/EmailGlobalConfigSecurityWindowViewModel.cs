/*
 * Edits and stores the SMTP authentication mode for either the primary or the backup mail server.
 * In Basic mode it also sends a user name and password to the notifications manager. The
 * constructor picks a credential key and a configuration parameter name from the host choice,
 * reads the stored mode and registers validation rules for user name and password. The save
 * command first sends the credentials through the WCF client on a worker task and, for Basic,
 * records the mode only after that call succeeds. Any other mode is recorded directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows.Input;
using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.Formatting.UI;
using OSIsoft.PINotifications.Internal;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class EmailGlobalConfigSecurityWindowViewModel : ValidationViewModelBase, IEmailGlobalConfigSecurityWindowViewModel
    {
        private AuthenticationMode _securityMode;
        private AuthenticationMode _savedSecurityMode;
        private IClientToManagerWCFContract _wcfClient;
        private IConfigurationProvider _configProvider;
        private bool _isLoadingComplete;
        private string _userName;
        /// <summary>
        /// Credential key passed to SetCredential, while _smtpConfigParameterName names the
        /// configuration setting that holds the mode; both depend only on the host chosen in the
        /// constructor.
        /// </summary>
        private string _key;
        private string _smtpConfigParameterName;
        private bool _isSaving;
        private string _saveError;

        public EmailGlobalConfigSecurityWindowViewModel(IClientToManagerWCFContract wcfClient, IConfigurationProvider configProvider, SmtpHost primaryOrBackup = SmtpHost.Primary, bool isReadOnly = false)
        {
            _wcfClient = wcfClient;
            _configProvider = configProvider;
            IsReadOnly = isReadOnly;

            // Any SmtpHost value other than Backup selects the primary key and parameter.
            if (primaryOrBackup == SmtpHost.Backup)
            {
                _key = "email.backup";
                _smtpConfigParameterName = "BackupSMTPServerAuthMethod";
            }
            else
            {
                _key = "email.primary";
                _smtpConfigParameterName = "SMTPServerAuthMethod";
            }

            // Both properties start from the stored mode, so the window opens with the saved
            // choice selected, and each assignment raises its own change notification.
            SavedSecurityMode = SecurityMode = GetSecurityMode();

            // Rules are keyed by property name; a null or empty user name fails with the
            // empty-name message.
            AddValidationRule("UserName", () =>
            {
                var result = new ValidationResultAndError();

                if (string.IsNullOrEmpty(UserName))
                {
                    result.IsValid = false;
                    result.Error = UIResources.E_UsernameCannotBeEmpty;
                }

                return result;
            });

            AddValidationRule("SecurePassword", () =>
            {
                var result = new ValidationResultAndError();

                // A null password and a zero-length one are rejected alike.
                if ((SecurePassword == null) || (SecurePassword.Length == 0))
                {
                    result.IsValid = false;
                    result.Error = UIResources.E_PasswordCannotBeEmpty;
                }

                return result;
            });
        }

        public ICommand SaveAuthModeCommand
        {
            get
            {
                // Each read builds a new command, and its parameter is the window, which is closed
                // through ICloseable only when the save succeeded.
                return new DelegateCommand(
                    async (window) =>
                    {
                        SaveError = null;
                        // Set before the await so the can-execute check below disables the command
                        // while the save runs.
                        IsSaving = true;
                        bool success = false;
                        string errorMsg = null;

                        if (SecurityMode == AuthenticationMode.Basic)
                        {
                            var response = await SaveSMTPCredentials();
                            success = response.Success;
                            errorMsg = response.ErrorMessage;

                            if (success)
                            {
                                // The mode is written only after the credentials were accepted, so
                                // a failed credential save leaves the stored mode unchanged.
                                SetSecurityMode(SecurityMode);
                            }
                        }
                        else
                        {
                            SetSecurityMode(SecurityMode);
                            success = true;
                        }

                        IsSaving = false;
                        if (success)
                        {
                            (window as ICloseable)?.Close();
                        }
                        else
                        {
                            // errorMsg holds either the server's message or the message of an
                            // exception caught in SaveSMTPCredentials.
                            SaveError = string.Format(UIResources.E_UnableToSaveCredentials, errorMsg);
                        }

                        // Makes WPF query can-execute again, since changing IsSaving does not do
                        // that by itself.
                        CommandManager.InvalidateRequerySuggested();
                    },
                    (_) =>
                    {
                        // Saving needs no save in progress, and validation errors block it only in
                        // Basic mode; for example, Windows mode with an empty user name can still
                        // be saved.
                        return !IsSaving && ((SecurityMode != AuthenticationMode.Basic) || !HasFatalError);
                    });
            }
        }

        public string UserName
        {
            get { return _userName; }

            set
            {
                this.SetAndRaise(ref _userName, value, nameof(UserName));
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2108:ReviewDeclarativeSecurity",
          Justification = "Need to handle SecureString as a whole.")]
        public SecureString SecurePassword { get; set; }

        public bool IsSaving
        {
            get { return _isSaving; }

            set
            {
                this.SetAndRaise(ref _isSaving, value, nameof(IsSaving));
            }
        }

        public bool IsReadOnly { get; private set; }

        public string SaveError
        {
            get { return _saveError; }

            set
            {
                this.SetAndRaise(ref _saveError, value, nameof(SaveError));
            }
        }

        #region IEmailGlobalConfigViewModel
        public AuthenticationMode SecurityMode
        {
            get { return _securityMode; }

            set
            {
                this.SetAndRaise(ref _securityMode, value, nameof(SecurityMode));
            }
        }

        public AuthenticationMode SavedSecurityMode
        {
            get { return _savedSecurityMode; }
            set { this.SetAndRaise(ref _savedSecurityMode, value, nameof(SavedSecurityMode)); }
        }
        #endregion

        public bool IsLoadingComplete
        {
            get { return _isLoadingComplete; }
            set { this.SetAndRaise(ref _isLoadingComplete, value, nameof(IsLoadingComplete)); }
        }

        private AuthenticationMode GetSecurityMode()
        {
            // A missing parameter defaults to "Windows"; a null provider or text that does not
            // parse also yields Windows.
            if (_configProvider != null
                  && Enum.TryParse<AuthenticationMode>(
                        _configProvider.GetConfigurationParameter(_smtpConfigParameterName, "Windows"),
                        out AuthenticationMode result))
            {
                return result;
            }

            return AuthenticationMode.Windows;
        }

        private void SetSecurityMode(AuthenticationMode mode)
        {
            if (_configProvider != null)
            {
                // Stored as the enum name, the same form GetSecurityMode parses back.
                string mode2String = Enum.GetName(typeof(AuthenticationMode), mode);
                _configProvider.SaveConfigurationSetting(_smtpConfigParameterName, mode2String);
            }
        }

        private System.Threading.Tasks.Task<SetCredentialResponse> SaveSMTPCredentials()
        {
            // Runs the WCF call off the UI thread; any exception is turned into a failed response
            // carrying the exception message.
            return System.Threading.Tasks.Task.Run(() =>
            {
                SetCredentialResponse response = null;
                try
                {
                    response = _wcfClient.SetCredential(_key, _userName, SecurePassword.ConvertToUnsecureString());
                }
                catch (Exception ex)
                {
                    response = new SetCredentialResponse
                    {
                         ErrorMessage = ex.Message,
                         Success = false
                    };
                }

                return response;
            });
        }
    }
}
