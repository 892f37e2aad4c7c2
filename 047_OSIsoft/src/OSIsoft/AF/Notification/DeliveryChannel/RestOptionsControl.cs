/*
 * Edits the REST options of a web service delivery channel: URL, HTTP method and authentication
 * mode. SetOptions must run first, since LoadUI and ScrapeUI both use the stored IRestOptions;
 * LoadUI copies the options into the controls and ScrapeUI copies them back. Edits in the URL box
 * and method list push back through ScrapeUI, and a plain-text warning is refreshed when the URL,
 * options or credentials change.
 */
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using OSIsoft.PINotifications.WCF;

    public partial class RestOptionsControl : UserControl, IWebServiceStyleUI
    {
        /// <summary>
        /// Set while LoadUI fills the controls so the change handlers it triggers do not scrape
        /// half-loaded values back into the options.
        /// </summary>
        private bool _isLoading;
        private IRestOptions _options;
        private IClientToManagerWCFContract _client;
        private AF.IAFTransactable _notificationContactTemplate;

        public RestOptionsControl()
        {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
            authenticationControl1.CredentialFormClosed += AuthenticationControl1_CredentialFormClosed;
        }

        public RestOptionsControl(IClientToManagerWCFContract client)
            : this()
        {
            _client = client;
        }

        public Guid ContactID { get; set; }

        #region IWebServiceStyleUI Members

        public void DisableUI()
        {
            urlTextBox.Enabled = false;
            cboHttpMethod.Enabled = false;
        }

        public void LoadUI()
        {
            _isLoading = true;
            urlTextBox.Text = _options.Url;
            cboHttpMethod.SelectedItem = _options.HttpMethod;
            authenticationControl1.AuthenticationOption = _options.AuthenticationOption;
            _isLoading = false;
        }

        public void ScrapeUI()
        {
            _options.Url = urlTextBox.Text;
            // A null selection or a non-string item stores null as the method.
            _options.HttpMethod = cboHttpMethod.SelectedItem as String;
            _options.AuthenticationOption = authenticationControl1.AuthenticationOption;
            SetWarningIfHttpAndBasic();
        }

        /// <summary>
        /// For options that are a WebService, it follows the template's Changed event so the
        /// credentials link tracks check-out state. The authentication control receives the current
        /// mode and ContactID as they are at this call, plus this control's ScrapeUI as a callback.
        /// </summary>
        public void SetOptions(IRestOptions options)
        {
            _options = options;
            var ws = _options as WebService;
            if (ws != null)
            {
                _notificationContactTemplate = ws.Template;
                _notificationContactTemplate.Changed += NotificationContactTemplate_Changed;
                UpdateEditCredentialsLinkEnabled();
            }

            authenticationControl1.SetAuthenticationOption(_options.AuthenticationOption, this.ContactID, _client);
            authenticationControl1.ScrapeUI = ScrapeUI;
        }

        #endregion

        private void NotificationContactTemplate_Changed(object sender, AF.AFChangedEventArgs e)
        {
            UpdateEditCredentialsLinkEnabled();
        }

        /// <summary>
        /// On a template with revision number 0, the link is enabled only while CheckOutInfo is
        /// null, otherwise disabled with the check-in message; any other revision enables it.
        /// </summary>
        private void UpdateEditCredentialsLinkEnabled()
        {
            if (_notificationContactTemplate.RevisionNumber == 0)
            {
                authenticationControl1.SetEditCredentialsLinkEnabled(_notificationContactTemplate.CheckOutInfo == null,
                                                                     UIResources.N_NCTMustBeCheckedInToSetCredentials);
            }
            else
            {
                authenticationControl1.SetEditCredentialsLinkEnabled(true, null);
            }
        }

        private void UrlTextBox_TextChanged(object sender, EventArgs e)
        {
            SetWarningIfHttpAndBasic();
        }

        private void CboHttpMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting SelectedItem in LoadUI raises this event, so scraping is skipped while
            // loading.
            if (_isLoading) return;
            ScrapeUI();
        }

        private void UrlTextBox_Validating(Object sender, CancelEventArgs e)
        {
            if (_isLoading) return;
            ScrapeUI();
        }

        private void AuthenticationControl1_CredentialFormClosed(object sender, EventArgs e)
        {
            SetWarningIfHttpAndBasic();
        }

        private void SetWarningIfHttpAndBasic()
        {
            if (!string.IsNullOrEmpty(urlTextBox.Text) && authenticationControl1.AuthenticationOption == WebServiceAuthenticationMode.Basic)
            {
                Uri uri;
                if (!Uri.TryCreate(urlTextBox.Text, UriKind.Absolute, out uri) || uri.Scheme == "http")
                {
                    authenticationControl1.SetWarningMessage(UIResources.E_PlainTextWarning);
                }
                else
                {
                    authenticationControl1.ClearMessage();
                }
            }
            else if (string.IsNullOrEmpty(urlTextBox.Text))
            {
                authenticationControl1.ClearMessage();
            }
        }
    }
}
