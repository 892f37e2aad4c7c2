using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Mail;
using NLog;
using OSIsoft.AF.UI;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Component for editing <see cref="Email"/> objects
    /// </summary>
    public partial class EmailDCEditor : AN.UI.PlugInEditor
    {
        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        private Email _deliveryChannel;

        private FieldValidation _fromEmailValidation;

        private FieldValidation _toEmailValidation; //The object that will initialize validation from the user text box entry.

        /// <summary>
        /// Initializes a new instance of the <see cref="EmailDCEditor"/> class
        /// </summary>
        /// <param name="deliveryChannel"> The delevery channel being edited. </param>
        public EmailDCEditor(Email deliveryChannel)
            : base(deliveryChannel)
        {
            // Set before any control is touched so that the CheckedChanged and Validating handlers
            // fired while loading do not mark the editor dirty or validate. The finally block
            // resets it even if loading throws.
            IsInitializing = true;

            // With this mode, setting e.Cancel in a Validating handler keeps the warning icon
            // shown but still lets focus leave the field.
            AutoValidate = AutoValidate.EnableAllowFocusChange;

            if (deliveryChannel == null)
            {
                throw new ArgumentException("DeliveryChannel is not EmailDeliveryChannel");
            }

            InitializeComponent();

            // The To field may hold a list of addresses, so it uses the list check. The From field
            // must be a single address.
            _toEmailValidation = new FieldValidation(toEmailWarnPic, toolTip1, ValidateEmailList, UIResources.E_NotValidEmailList);

            _fromEmailValidation = new FieldValidation(fromEmailWarnPic, toolTip1, ValidateEmailAddress, UIResources.E_NotValidEmailAddress);
            // Both warning icons start hidden, so no warning is shown before the user edits a
            // field.
            _toEmailValidation.ClearToolTip();
            _fromEmailValidation.ClearToolTip();

            this.chkUseHtml.Checked = true;

            // Store a reference to the delivery channel
            _deliveryChannel = deliveryChannel;

            try
            {
                this.txtToEmailAddress.Text = _deliveryChannel.ToEmail;

            
                if (_deliveryChannel.NotificationContact != null)
                {
                    try
                    {
                        //We don't care off the retrieved string.
                        Email.GetNotificationContactTemplateFromNotificationContact(_deliveryChannel.NotificationContact);

                    }
                    catch (MissingMethodException)
                    { 
                     //In assets earlier than AF 2.10, the method doesn't exist so we will just revert to usingt eh template property directly.
                        var dump = _deliveryChannel.NotificationContact.Template;
                    }
                    
                }
                else
                {
                    //Not a NotificationContact
                    var dump = _deliveryChannel.Template; //If null, the template will be created upon request.
                    
                }

                if (_deliveryChannel.IsToEmailFromAFContact())
                {
                    this.txtToEmailAddress.ReadOnly = true;
                    //If this is an AFContact, we will rely on the underlying value of the IsToEmailAttribute member. I.e. if the user selects "email Address" we will have to override IsToEmailAttribute to false
                    //If the user select "Retrieve from attribute" then we just leave it. This means that the contact will manage the value
                    if (!deliveryChannel.IsToEmailAttribute)
                    {
                        this.optEmailAddress.Checked = true;
                        this.optEmailAddress.Enabled = this.optRetrieveFromAttribute.Enabled = false;
                    }
                }
                else
                {
                    this.txtToEmailAddress.ReadOnly = false;
                }
                // This replaces the default set above. The default only remains if loading throws
                // first.
                this.chkUseHtml.Checked = _deliveryChannel.UseHtml;

                // Setting Checked raises OptRetrieveFromAttribute_CheckedChanged, which sets the
                // To label. IsDirty is not set because IsInitializing is still true.
                if (deliveryChannel.IsToEmailAttribute)
                {
                    this.optRetrieveFromAttribute.Checked = true;
                }
                else
                {
                    this.optEmailAddress.Checked = true;
                }



                // The 'From' options are shown only when AllowFrom reads "True", compared without
                // case. A missing parameter counts as "True". A failed lookup returns null, which
                // never matches, so the options are hidden.
                if ( string.Compare(bool.TrueString, GetConfigurationParameter("AllowFrom", bool.TrueString), StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    // Load UI elements for 'From' field
                    if (_deliveryChannel.UseGlobalFromEmail)
                    {
                        optGlobal.Checked = true;
                    }
                    else
                    {
                        optCustom.Checked = true;
                    }

                    this.txtFromEmailAddress.Text = _deliveryChannel.FromEmail;

                    // Display the 'From' options. Row styles would come from the editor's resources
                    // (tlpAddresses.LayoutSettings), which Mono's Windows Forms cannot apply, so the resources
                    // hold none; the rows then size themselves.
                    if (this.tlpAddresses.RowStyles.Count > 1)
                        this.tlpAddresses.RowStyles[1].SizeType = SizeType.AutoSize;

                    this.pnlFromAddress.Visible = this.tlpFromOptions.Visible = true;
                    this.tlpWarnPicFromEmailText.Visible = true;
                }
                else
                {
                    // Hide the 'From' options.
                    this.pnlFromAddress.Visible = this.tlpFromOptions.Visible = false;
                    this.tlpWarnPicFromEmailText.Visible = false;
                }

                // Keeps the displayed global From address current while optGlobal is checked. See
                // EmailDCEditor_GlobalConfigurationChanged.
                EmailHelper.Instance.GlobalConfigurationChanged += EmailDCEditor_GlobalConfigurationChanged;
            }
            catch (Exception ex)
            {
                // Load errors are logged and shown instead of thrown, so the editor is still
                // created with whatever was loaded.
                _Logger.Debug(ex, "Exception in constructor of EmailDCEditor");
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                IsInitializing = false;
            }
        }


        /// <summary>
        /// Get or set whether this control is Read Only. 
        /// </summary>
        public bool ReadOnly
        {
            // Read-only simply disables the whole control. ScrapeUI writes nothing back while it
            // is set.
            get { return !Enabled; }
            set { Enabled = !value; }
        }

        /// <summary>
        /// Get a string containing all the external configuration settings
        /// for this delivery channel
        /// </summary>
        /// <returns></returns>
        public override string GetConfigString()
        {
            // Scrape the values from the UI
            ScrapeUI();

            // Return the config string
            return (GetTestString ? _deliveryChannel.TestConfigString : _deliveryChannel.ConfigString);
        }

        /// <summary>
        /// Returns the stored value for name if one exists, otherwise defaultValue. If the lookup
        /// throws, the error is shown and null is returned, not defaultValue.
        /// </summary>
        internal string GetConfigurationParameter(string name, string defaultValue)
        {
            try
            {
                return (OSIsoft.AN.ANConfigurationManager.ContainsString(_deliveryChannel.PISystem, AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, name)
                            ? OSIsoft.AN.ANConfigurationManager.GetString(_deliveryChannel.PISystem, AFPlugIn.PlugInType.DeliveryChannel, Email.PlugInId, name)
                            : defaultValue);
            }
            catch (Exception ex)
            {
                _Logger.Debug(ex, "Error getting value for '{0}'", name);
                DrawingHelper.DisplayErrorMessage(this, null, String.Format(UIResources.E_ConfigError, name), ex);
            }

            return null;
        }

        /// <summary>
        /// Load a set of settings into the UI
        /// </summary>
        protected internal override void LoadSettings(object plugin)
        {
            // IsInitializing is not set here, so the radio changes below raise their handlers and
            // set IsDirty.
            if (!(plugin is Email))
            {
                throw new ArgumentException("DeliveryChannel is not EmailDeliveryChannel");
            }
            Email email = plugin as Email;

            // Set before the radio buttons. If checking optGlobal changes its state,
            // OptGlobal_CheckedChanged replaces this text with the global address.
            this.txtFromEmailAddress.Text = email.FromEmail;
            this.chkUseHtml.Checked = email.UseHtml; ;
            this.txtToEmailAddress.Text = email.ToEmail;

            if (email.IsToEmailAttribute)
            {
                this.optRetrieveFromAttribute.Checked = true;
            }
            else
            {
                this.optEmailAddress.Checked = true;
            }

            // Load UI elements for 'From' field
            if (email.UseGlobalFromEmail)
            {
                optGlobal.Checked = true;
            }
            else
            {
                optCustom.Checked = true;
            }
        }



        private static bool ValidateEmailList(string emailAddr)
        {
            if (string.IsNullOrWhiteSpace(emailAddr))
            {
                return true;
            }

            try
            {
                //Just a dummy variable to invoke the constructor to validate the list
                var ctr = new MailAddressCollection();
                ctr.Add(emailAddr);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool ValidateEmailAddress(string emailAddr)
        {
            if (string.IsNullOrWhiteSpace(emailAddr))
            {
                return true;
            }

            try
            {
                //Just a dummy variable to invoke the constructor. This will throw if invalid.
                var address = new MailAddress(emailAddr);
                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Links a predicate to a warning icon and its tooltip. The icon is shown only while the
        /// last checked value failed.
        /// </summary>
        private class FieldValidation
        {
            private Control _control;
            private ToolTip _toolTip;
            private Func<string, bool> _predicate;
            private string _errorMessage;

            public FieldValidation(Control control, ToolTip tooltip, Func<string, bool> predicate, string errorMessage)
            {
                _control = control;
                _toolTip = tooltip;
                _predicate = predicate;
                _errorMessage = errorMessage;
            }

            //Return true if the input is valid
            public bool Update(string input)
            {
                var valid = _predicate(input);
                SetErrorToWarnPicControl(valid);

                return valid;
            }

            public void ClearToolTip()
            {
                SetErrorToWarnPicControl(true);
            }

            /// <summary>
            /// The tooltip text is left in place when the value is valid. It cannot be seen then
            /// because the icon it is attached to is hidden.
            /// </summary>
            private void SetErrorToWarnPicControl(bool validationStatus)
            {
                //Only set the tooltip if it's invalid.
                if (validationStatus == false)
                {
                    _toolTip.SetToolTip(_control, _errorMessage);
                }

                _control.Visible = !validationStatus;
            }
        }


        #region event handlers 

        /// <summary>
        /// In global mode the From box is read-only and shows the global address. Its warning is
        /// cleared because the user cannot edit that text. If the global address cannot be read,
        /// the box is left empty.
        /// </summary>
        private void OptGlobal_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }

            // If user has selected to use the global setting, then change Text and disable editing
            if (this.optGlobal.Checked)
            {
                this.txtFromEmailAddress.ReadOnly = true;
                _fromEmailValidation.ClearToolTip();
                try
                {
                    this.txtFromEmailAddress.Text = EmailHelper.Instance.FromEmail;
                }
                catch
                {
                    this.txtFromEmailAddress.Text = string.Empty;
                }
            }
        }

        private void OptCustom_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }

            // If user has selected to overwrite the global setting, make Text editable
            if (this.optCustom.Checked)
            {
                this.txtFromEmailAddress.ReadOnly = false;
            }
        }

        /// <summary>
        /// Only a custom From address is checked. An invalid value sets e.Cancel, and IsDirty is
        /// set even when the text did not change.
        /// </summary>
        private void FromEmailTxtBox_Validating(object sender, CancelEventArgs e)
        {
            if (IsInitializing)
            {
                return;
            }

            TextBox txtBox = sender as TextBox;
            if (this.optCustom.Checked)
            {
                var passValidation = _fromEmailValidation.Update(txtBox.Text);
                e.Cancel = (passValidation == false);

            }
            IsDirty = true;
        }

        /// <summary>
        /// Only checked in address mode. In attribute mode the box holds an attribute name, which
        /// is not an address.
        /// </summary>
        private void ToEmailTxtBox_Validating(object sender, CancelEventArgs e)
        {
            if (IsInitializing)
            {
                return;
            }

            TextBox txtBox = sender as TextBox;
            if (this.optEmailAddress.Checked)
            {

                var passValiadtion = _toEmailValidation.Update(txtBox.Text);
                e.Cancel = (passValiadtion == false);

            }
            IsDirty = true;
        }

        private void Importance_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }
        }

        // If the global configuration changes and we are using them, reload them
        private void EmailDCEditor_GlobalConfigurationChanged(object sender, EventArgs e)
        {
            // Skipped in custom mode so that a user-entered address is not overwritten.
            if (!IsInitializing && this.optGlobal.Checked)
            {
                this.txtFromEmailAddress.Text = _deliveryChannel.FromEmail;
            }
        }

        private void CboIncludeAcknowledgmentLink_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }
        }


        private void ChkUseHtml_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Switching to attribute mode hides the warning. Switching back re-checks the text already
        /// in the box, so a bad list shows its warning right away.
        /// </summary>
        private void OptRetrieveFromAttribute_CheckedChanged(object sender, EventArgs e)
        {
            if (!IsInitializing)
            {
                IsDirty = true;
            }

            if (this.optRetrieveFromAttribute.Checked)
            {
                this.lblToEmailAddress.Text = UIResources.N_AttributeName;
                _toEmailValidation.ClearToolTip();
            }
            else
            {
                this.lblToEmailAddress.Text = UIResources.N_ToEmail;
                _toEmailValidation.Update(txtToEmailAddress.Text);
            }
        }

        /// <summary>
        /// Set the settings of the delivery channel
        /// by scraping it from the UI
        /// </summary>
        private void ScrapeUI()
        {
            // When read-only, nothing is written and IsDirty is left as it is.
            if (ReadOnly)
            {
                return;
            }

            try
            {
                // Saved in both modes. In attribute mode this text is the attribute name.
                _deliveryChannel.ToEmail = this.txtToEmailAddress.Text;

                // From settings are written only when the 'From' options are shown, so the channel
                // keeps its stored values when AllowFrom is off. In global mode FromEmail is not
                // overwritten with the displayed global address.
                if (this.tlpFromOptions.Visible)
                {
                    // Save the UI control options
                    if (this.optCustom.Checked)
                    {
                        _deliveryChannel.UseGlobalFromEmail = false;
                        _deliveryChannel.FromEmail = this.txtFromEmailAddress.Text;
                    }
                    else
                    {
                        _deliveryChannel.UseGlobalFromEmail = true;
                    }
                }
                _deliveryChannel.UseHtml = this.chkUseHtml.Checked;
                _deliveryChannel.IsToEmailAttribute = optRetrieveFromAttribute.Checked;

                // No longer dirty
                IsDirty = false;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, IsDirty stays set, and fields written
                // before the failure keep their new values.
                _Logger.Debug(ex, "Exception in ScrapeUI");
                DrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }
        #endregion
    }
}
