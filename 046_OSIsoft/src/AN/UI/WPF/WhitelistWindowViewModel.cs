/*
 * View model for editing the trusted-sites list and saving it to the configuration database.
 * OKCommand is enabled only when no save is running and TrustedSites is not blank. When it runs,
 * it normalises the text on a background task and saves it through the IConfigurationProvider. On
 * success it closes the window; on failure it leaves ConfigurationSaved false, with SaveErrorMsg
 * set if an exception was thrown.
 */
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;


namespace OSIsoft.AN.UI.WPF
{
    public class WhitelistWindowViewModel : ViewModelBase
    {
        private string _trustedSites;
        private string _errorMsg;
        private string _saveErrorMsg;
        private bool _isSaving;
        private bool _configurationSaved = true;
        private IConfigurationProvider _configurationProvider;

        /// <summary>
        /// Uses NullConfigurationProvider.Instance, so until ConfigurationProvider is set, OK never
        /// saves and CanEditConfigdb is false.
        /// </summary>
        public WhitelistWindowViewModel() : this(NullConfigurationProvider.Instance)
        {
        }

        public Action CloseAction { get; set; }
        public ICommand OKCommand { get; set; }

        public WhitelistWindowViewModel(IConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider;

            // Instantiate the commands
            OKCommand = new DelegateCommand(async window =>
            {
                IsSaving = true;
                bool saveResult = false;
                // With a null or NullConfigurationProvider, saveResult stays false, so the command
                // marks the configuration unsaved and keeps the window open.
                if (_configurationProvider!=null && !(_configurationProvider is NullConfigurationProvider))
                {
                    saveResult = await SaveConfiguration();
                }
                IsSaving = false;
                if (saveResult)
                {
                    ConfigurationSaved = true;
                    CloseAction?.Invoke();
                }
                else
                {
                    ConfigurationSaved = false;
                }
                // Makes WPF re-query the CanExecute predicate below now that IsSaving is false
                // again, so the OK button re-enables without waiting for other input.
                CommandManager.InvalidateRequerySuggested();
            }, _ => !IsSaving && !string.IsNullOrWhiteSpace(TrustedSites));
        }

        public bool CanEditConfigdb
        {
            get
            {
                // The provider's message is written straight into the backing field, so no
                // PropertyChanged notification for ErrorMsg is raised here.
                return _configurationProvider != null && !(_configurationProvider is NullConfigurationProvider) && _configurationProvider.CanWriteDataInConfigDB(out this._errorMsg);
            }
        }

        public string TrustedSites
        {
            get { return _trustedSites; }
            set { SetAndRaise(ref _trustedSites, value); }
        }

        public IConfigurationProvider ConfigurationProvider
        {
            get { return _configurationProvider; }
            set { _configurationProvider = value; }
        }

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set { SetAndRaise(ref _errorMsg, value); }
        }

        public string SaveErrorMsg
        {
            get { return _saveErrorMsg; }
            set { SetAndRaise(ref _saveErrorMsg, value); }
        }

        public bool IsSaving
        {
            get { return _isSaving; }
            set { SetAndRaise(ref _isSaving, value); }
        }

        public bool ConfigurationSaved
        {
            get { return _configurationSaved; }
            set { SetAndRaise(ref _configurationSaved, value); }
        }

        /// <summary>
        /// Puts both flags back to their initial values: no save running, and no failed save shown.
        /// </summary>
        public void ResetStates()
        {
            ConfigurationSaved = true;
            IsSaving = false;
        }

        private Task<bool> SaveConfiguration()
        {
            return Task.Run<bool>(() =>
            {
                try
                {
                    // Example: "a.com\r\nb.com\t c.com" becomes "a.com b.com\t c.com" here, and
                    // the regex below reduces it to "a.com b.com c.com".
                    var processedWhitelistString = TrustedSites.Trim().Replace("\r\n", " ");
                    // replace all whitespaces with a single space char
                    processedWhitelistString = Regex.Replace(processedWhitelistString, @"\s+", " ");
                    _configurationProvider.SaveConfigurationSetting("PageRender|TrustedSites", processedWhitelistString.Trim());
                    return true;
                }
                catch (Exception ex)
                {
                    // This runs on the thread-pool task, so the PropertyChanged event for
                    // SaveErrorMsg is raised off the UI thread.
                    SaveErrorMsg = $"Failed to save the trusted sites to the configuration database. Error message: {ex.Message}.";
                    return false;
                }
            });
        }
    }
}
