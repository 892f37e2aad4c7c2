/*
 * Shows the current authentication mode as a label with an edit link, and an optional warning line
 * under them. The edit link opens a modal CredentialForm set up with the same mode, contact and
 * client. When the form accepts a mode, the callback copies it back into AuthenticationOption and
 * then calls the owner's ScrapeUI. CredentialFormClosed is raised after the form is gone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.PINotifications.WCF;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Shows how a web-service endpoint authenticates and opens the credential form to change it;
    /// a message line carries warnings such as sending a Basic password over plain HTTP.
    /// </summary>
    public class AuthenticationControl : UserControl
    {
        private readonly Label _modeLabel = new Label { AutoSize = true, Margin = new Padding(0, 6, 6, 0) };
        private readonly LinkLabel _editLink = new LinkLabel { AutoSize = true, Text = "Edit...", Margin = new Padding(0, 6, 0, 0) };
        private readonly Label _messageLabel = new Label { AutoSize = true, ForeColor = Color.DarkRed, Visible = false };
        private readonly ToolTip _toolTip = new ToolTip();
        private WebServiceAuthenticationMode _authenticationOption;
        private IClientToManagerWCFContract _client;

        public AuthenticationControl()
        {
            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = true };
            layout.Controls.Add(_modeLabel);
            layout.Controls.Add(_editLink);
            // The flow break after the link puts the message label on a line of its own.
            layout.SetFlowBreak(_editLink, true);
            layout.Controls.Add(_messageLabel);
            Controls.Add(layout);
            AutoSize = true;
            _editLink.LinkClicked += EditLink_LinkClicked;
            // Set through the property so the label shows the Windows text from the start.
            AuthenticationOption = WebServiceAuthenticationMode.Windows;
        }

        /// <summary>
        /// Raised after the credential form closes, whatever the user chose.
        /// </summary>
        public event EventHandler CredentialFormClosed;

        /// <summary>
        /// Writes the owner's fields back into its options; the credential form calls it once a
        /// new mode is accepted.
        /// </summary>
        public Action ScrapeUI { get; set; }

        /// <summary>
        /// The contact template whose credentials the form stores.
        /// </summary>
        public Guid ContactID { get; set; }

        public WebServiceAuthenticationMode AuthenticationOption
        {
            get { return _authenticationOption; }
            set
            {
                _authenticationOption = value;
                _modeLabel.Text = "Authentication: " + ModeText(value);
            }
        }

        /// <summary>
        /// Stores the contact and client that the next credential form is created with, then shows
        /// the mode.
        /// </summary>
        public void SetAuthenticationOption(WebServiceAuthenticationMode option, Guid contactId, IClientToManagerWCFContract client)
        {
            ContactID = contactId;
            _client = client;
            AuthenticationOption = option;
        }

        public void SetEditCredentialsLinkEnabled(bool enabled, string disabledReason)
        {
            _editLink.Enabled = enabled;
            // The reason appears as a tooltip only while the link is disabled; null removes it.
            _toolTip.SetToolTip(_editLink, enabled ? null : disabledReason);
        }

        public void SetWarningMessage(string message)
        {
            _messageLabel.Text = message;
            // The label is hidden when the message is null or empty, which is how ClearMessage
            // hides it.
            _messageLabel.Visible = !string.IsNullOrEmpty(message);
        }

        public void ClearMessage()
        {
            SetWarningMessage(null);
        }

        private void EditLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var form = new CredentialForm(_client))
            {
                form.SetAuthenticationOption(AuthenticationOption, ContactID, _client);
                // The form's mode is copied into this control before the owner's ScrapeUI runs, so
                // the owner reads the new mode.
                form.ScrapeUI = () =>
                {
                    AuthenticationOption = form.AuthenticationOption;
                    ScrapeUI?.Invoke();
                };
                form.ShowDialog(this);
            }
            // Raised after the form is disposed, whether or not a mode was accepted.
            CredentialFormClosed?.Invoke(this, EventArgs.Empty);
        }

        private static string ModeText(WebServiceAuthenticationMode mode)
        {
            switch (mode)
            {
                case WebServiceAuthenticationMode.Anonymous:
                    return UIResources.N_Anonymous;
                case WebServiceAuthenticationMode.Basic:
                    return UIResources.N_Basic;
                // Windows and any other mode show the Windows text.
                default:
                    return UIResources.N_Windows;
            }
        }
    }
}
