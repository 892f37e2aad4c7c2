/*
 * Edits an ISoapOptions object: SetOptions supplies it and hooks up the authentication control,
 * LoadUI fills the fields, and ScrapeUI writes them back. Leaving the URL box writes the options
 * and asks the WSDL for service names. Choosing a service writes them and loads that service's
 * methods, and each lookup sends default Windows credentials only in Windows mode. The _isLoading
 * flag stops these handlers while LoadUI sets the fields, so loading neither writes back nor
 * queries the web service.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using OSIsoft.PINotifications.WCF;
using OSIsoft.PINotifications.WebService.Soap;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The SOAP settings of a web-service delivery channel: the WSDL address, then the service and
    /// the method, offered from the description once the address is entered.
    /// </summary>
    public class SoapOptionsControl : UserControl, IWebServiceStyleUI
    {
        /// <summary>
        /// One client shared by every instance of the control.
        /// </summary>
        private static readonly SoapWebServiceClient _SoapClient = new SoapWebServiceClient();

        private readonly TextBox _urlTextBox = new TextBox { Name = "webServiceUrlTextBox", Dock = DockStyle.Fill };
        private readonly ComboBox _serviceComboBox = new ComboBox { Name = "webServiceComboBox", Dock = DockStyle.Fill };
        private readonly ComboBox _methodComboBox = new ComboBox { Name = "webMethodComboBox", Dock = DockStyle.Fill };
        private readonly Label _messageLabel = new Label { Name = "messageLabel", AutoSize = true, ForeColor = System.Drawing.Color.DarkRed };
        private readonly AuthenticationControl _authenticationControl = new AuthenticationControl { Dock = DockStyle.Fill };
        private ISoapOptions _options;
        private IClientToManagerWCFContract _client;
        private bool _isLoading;

        public SoapOptionsControl()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(layout, "URL:", _urlTextBox);
            AddRow(layout, "Service:", _serviceComboBox);
            AddRow(layout, "Method:", _methodComboBox);
            layout.Controls.Add(_authenticationControl);
            layout.SetColumnSpan(_authenticationControl, 2);
            layout.Controls.Add(_messageLabel);
            layout.SetColumnSpan(_messageLabel, 2);
            Controls.Add(layout);
            Dock = DockStyle.Fill;

            // Validated fires only after the box loses focus, so the service list is fetched once
            // the address is left, not on every keystroke.
            _urlTextBox.Validated += (s, e) => { if (!_isLoading) { ScrapeUI(); LoadServiceNames(); } };
            // Changing the service also reloads the method list; a typed service name is written
            // back only on Validated.
            _serviceComboBox.SelectedIndexChanged += (s, e) => { if (!_isLoading) { ScrapeUI(); LoadMethodNames(); } };
            _serviceComboBox.Validated += (s, e) => { if (!_isLoading) ScrapeUI(); };
            _methodComboBox.SelectedIndexChanged += (s, e) => { if (!_isLoading) ScrapeUI(); };
            _methodComboBox.Validated += (s, e) => { if (!_isLoading) ScrapeUI(); };
        }

        public SoapOptionsControl(IClientToManagerWCFContract client) : this()
        {
            _client = client;
        }

        /// <summary>
        /// Must be set before SetOptions, which passes it on to the authentication control.
        /// </summary>
        public Guid ContactID { get; set; }

        public void SetOptions(ISoapOptions options)
        {
            _options = options;
            // _options must be non-null here; LoadUI and ScrapeUI read it too, so SetOptions comes
            // first.
            _authenticationControl.SetAuthenticationOption(_options.AuthenticationOption, ContactID, _client);
            // A mode accepted in the credential form is written into the options through this
            // control's ScrapeUI.
            _authenticationControl.ScrapeUI = ScrapeUI;
        }

        public void LoadUI()
        {
            _isLoading = true;
            _urlTextBox.Text = _options.WebServiceURL;
            // Setting the text may select a matching item and fire SelectedIndexChanged, which the
            // flag turns away.
            _serviceComboBox.Text = _options.WebServiceName;
            _methodComboBox.Text = _options.WebServiceMethod;
            _authenticationControl.AuthenticationOption = _options.AuthenticationOption;
            _isLoading = false;
        }

        public void ScrapeUI()
        {
            _options.WebServiceURL = _urlTextBox.Text;
            _options.WebServiceName = _serviceComboBox.Text;
            _options.WebServiceMethod = _methodComboBox.Text;
            _options.AuthenticationOption = _authenticationControl.AuthenticationOption;
        }

        public void DisableUI()
        {
            _urlTextBox.Enabled = false;
            _serviceComboBox.Enabled = false;
            _methodComboBox.Enabled = false;
        }

        private ICredentials Credentials
        {
            // Windows mode sends the process's default credentials; other modes fetch the
            // description with none.
            get { return _authenticationControl.AuthenticationOption == WebServiceAuthenticationMode.Windows ? CredentialCache.DefaultCredentials : null; }
        }

        private void LoadServiceNames()
        {
            // The old message and service names go first, so a blank URL leaves an empty list and
            // no stale error.
            _messageLabel.Text = null;
            _serviceComboBox.Items.Clear();
            if (string.IsNullOrWhiteSpace(_urlTextBox.Text))
                return;
            try
            {
                // The using block restores the cursor even when the lookup throws.
                using (new CursorScope(this))
                    _serviceComboBox.Items.AddRange(_SoapClient.GetWebServiceNames(_urlTextBox.Text, Credentials).Cast<object>().ToArray());
            }
            catch (Exception ex)
            {
                // A failed lookup leaves the list empty and shows the resource message followed by
                // the exception text.
                _messageLabel.Text = UIResources.E_UnableLoadWebServiceNames + " " + ex.Message;
            }
        }

        private void LoadMethodNames()
        {
            _methodComboBox.Items.Clear();
            // Methods need both an address and a service name; otherwise the list stays empty.
            if (string.IsNullOrWhiteSpace(_urlTextBox.Text) || string.IsNullOrEmpty(_serviceComboBox.Text))
                return;
            try
            {
                using (new CursorScope(this))
                    _methodComboBox.Items.AddRange(_SoapClient.GetWebserviceMethods(_urlTextBox.Text, _serviceComboBox.Text, Credentials).Select(m => (object)m.Name).ToArray());
            }
            catch (Exception ex)
            {
                _messageLabel.Text = UIResources.E_UnableLoadWebServiceMethods + " " + ex.Message;
            }
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        /// <summary>
        /// Shows the wait cursor for its lifetime and sets Default on dispose, whatever the cursor
        /// was before.
        /// </summary>
        private sealed class CursorScope : IDisposable
        {
            private readonly Control _control;

            public CursorScope(Control control)
            {
                _control = control;
                _control.Cursor = Cursors.WaitCursor;
            }

            public void Dispose()
            {
                _control.Cursor = Cursors.Default;
            }
        }
    }
}
