/*
 * Shows one AFContact's fields in text boxes and writes edits back to it. Setting SelectedContact
 * calls UpdateUI, which fills the boxes while IsInitializing is set, sets ReadOnly from CanWrite
 * and clears IsDirty. Each text box's Validating handler calls ScrapeUI, which copies every
 * changed box back to the contact, not just the box being left. If that copy throws, validation is
 * cancelled so focus stays in the box, and the error is logged and shown. ReadOnly switches all
 * thirteen text boxes together.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.PINotifications.Legacy.Common;
using OSIsoft.PINotifications.Legacy.Common.UI;
using NLog;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// As user control to display/edit the details about an AFContact.
    /// </summary>
    public sealed partial class ANContactViewControl : ANUserControl
    {
        #region Private Variables

        static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The contact being shown. When null the boxes are empty, and outside design mode the
        /// whole layout is hidden.
        /// </summary>
        AFContact _contact = null;        
        /// <summary>
        /// Starts false, so the ReadOnly setter only touches the text boxes once the value actually
        /// differs from this.
        /// </summary>
        bool _readonly = false;
        #endregion

        #region Constructors
        public ANContactViewControl()
        {
            InitializeComponent();
            LoadResourceStrings();

            // _readonly is already false, so the setter's guard skips it and no text box is
            // changed here.
            this.ReadOnly = false;
        }
        #endregion

        #region Public Event
        /// <summary>
        /// Event is fired when the SelectedContact has changed.
        /// </summary>
        public event EventHandler SelectedContactChanged;

        /// <summary>
        /// Event is fired when the SelectedContact is saved.
        /// </summary>
        public event EventHandler ContactSaved;
        #endregion

        #region Public Properties        
        /// <summary>
        /// The AFContact object which will be updated when editing took place.
        /// </summary>
        public AFContact SelectedContact
        {
            get
            {
                return _contact;
            }
            set
            {
                // Compared by reference before the assignment. Assigning the same instance again
                // still rereads its properties through UpdateUI, but raises no
                // SelectedContactChanged.
                bool changed = !ReferenceEquals(_contact, value);
                _contact = value;
                // Runs before the event, so handlers of SelectedContactChanged see boxes already
                // filled from the new contact.
                this.UpdateUI();
                if (changed)
                {
                    this.OnSelectedContactChanged();
                }
            }
        }

        /// <summary>
        /// The readonly state of the control.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get
            {
                return _readonly;

            }
            set
            {
                // Only a real change pushes the flag to the boxes. UpdateUI also sets this for
                // each non-null contact, so a caller's value is replaced whenever a contact is
                // assigned.
                if (_readonly != value)
                {
                    _readonly = value;

                    this.txtBusinessPhone.ReadOnly = _readonly;
                    this.txtDepartment.ReadOnly = _readonly;
                    this.txtDescription.ReadOnly = _readonly;
                    this.txtEmail.ReadOnly = _readonly;
                    this.txtFaxNumber.ReadOnly = _readonly;
                    this.txtHomePhone.ReadOnly = _readonly;
                    this.txtImAddress.ReadOnly = _readonly;
                    this.txtIpPhone.ReadOnly = _readonly;
                    this.txtManager.ReadOnly = _readonly;
                    this.txtMobilePhone.ReadOnly = _readonly;
                    this.txtName.ReadOnly = _readonly;
                    this.txtPagerNumber.ReadOnly = _readonly;
                    this.txtPostalAddress.ReadOnly = _readonly;
                }
            }

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Transfer data from the UI elements to the correct properties on the selected contact.
        /// </summary>
        public void ScrapeUI()
        {
            // With no contact or a deleted one, nothing is written. Each property is compared
            // first, so a value that is unchanged is never assigned again.
            if ((_contact != null) && !_contact.IsDeleted)
            {
                if (_contact.BusinessPhone != this.txtBusinessPhone.Text)
                {
                    _contact.BusinessPhone = this.txtBusinessPhone.Text;
                }

                if (_contact.Department != this.txtDepartment.Text)
                {
                    _contact.Department = this.txtDepartment.Text;
                }

                if (_contact.Description != this.txtDescription.Text)
                {
                    _contact.Description = this.txtDescription.Text;
                }

                if (_contact.EMail != this.txtEmail.Text)
                {
                    _contact.EMail = this.txtEmail.Text;
                }

                if (_contact.FaxNumber != this.txtFaxNumber.Text)
                {
                    _contact.FaxNumber = this.txtFaxNumber.Text;
                }

                if (_contact.HomePhone != this.txtHomePhone.Text)
                {
                    _contact.HomePhone = this.txtHomePhone.Text;
                }

                if (_contact.IMAddress != this.txtImAddress.Text)
                {
                    _contact.IMAddress = this.txtImAddress.Text;
                }

                if (_contact.IPPhone != this.txtIpPhone.Text)
                {
                    _contact.IPPhone = this.txtIpPhone.Text;
                }

                if (_contact.Manager != this.txtManager.Text)
                {
                    _contact.Manager = this.txtManager.Text;
                }

                if (_contact.MobilePhone != this.txtMobilePhone.Text)
                {
                    _contact.MobilePhone = this.txtMobilePhone.Text;
                }
                
                // Name is the only property whose failure is handled here. Earlier fields in this
                // method have already been written when it throws, and PagerNumber and
                // PostalAddress are skipped for this call.
                if (_contact.Name != this.txtName.Text)
                {
                    try
                    {
                        _contact.Name = this.txtName.Text;
                    }
                    catch (Exception)
                    {
                        // Puts the contact's current name back in the box and selects it, then
                        // rethrows so textBox_Validating cancels and keeps focus on the name.
                        this.txtName.Text = _contact.Name;
                        this.txtName.SelectAll();
                        throw;
                    }
                }

                if (_contact.PagerNumber != this.txtPagerNumber.Text)
                {
                    _contact.PagerNumber = this.txtPagerNumber.Text;
                }

                if (_contact.PostalAddress != this.txtPostalAddress.Text)
                {
                    _contact.PostalAddress = this.txtPostalAddress.Text;
                }
            }
        }

        /// <summary>
        /// Selects the name text without moving focus to the box.
        /// </summary>
        internal void SelectNameField()
        {
            txtName.SelectAll();
        }
        #endregion

        #region Control Event Handlers
        private void ANContactViewControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            try
            {
                ShowHelp(HelpTopic.ContactsView);
                // Marked handled only if ShowHelp returned without throwing. On failure the error
                // is logged and shown instead.
                hlpevent.Handled = true;
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex, nameof(ANContactViewControl_HelpRequested));
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }
        private void textBox_Validating(object sender, CancelEventArgs e)
        {
            // Skipped while UpdateUI is loading a contact, so text being put into the boxes is not
            // written back into the contact.
            if (!this.IsInitializing)
            {
                try
                {
                    ScrapeUI();
                }
                catch (Exception ex)
                {
                    // Cancelling keeps focus in the box the user is leaving until the error is
                    // corrected.
                    e.Cancel = true;

                    _Logger.ExceptionWithMethod(LogLevel.Debug, ex, nameof(textBox_Validating));
                    ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
                }
            }
        }

        /// <summary>
        /// Used only by the six phone-number boxes. Selecting all text on entry makes typing
        /// replace the whole number.
        /// </summary>
        private void phoneTextBox_Enter(object sender, EventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    textBox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex, nameof(phoneTextBox_Enter));
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fires the ContactSaved event.
        /// </summary>
        void OnContactSaved()
        {
            this.ContactSaved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fires the SelectedContactChanged event.
        /// </summary>
        void OnSelectedContactChanged()
        {
            // With no subscribers the null-conditional call does nothing.
            this.SelectedContactChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Update the control's UI to match the properties of the Contact object.
        /// </summary>
        void UpdateUI()
        {
            try
            {
                // Set first so Validating handlers fired during the load do not call ScrapeUI.
                this.IsInitializing = true;

                if (_contact == null)
                {
                    // In design mode the layout stays visible so the designer still shows the
                    // fields.
                    if (!this.DesignMode) this.tlpAll.Visible = false;

                    this.txtBusinessPhone.Text = String.Empty;
                    this.txtDepartment.Text = String.Empty;
                    this.txtDescription.Text = String.Empty;
                    this.txtEmail.Text = String.Empty;
                    this.txtFaxNumber.Text = String.Empty;
                    this.txtHomePhone.Text = String.Empty;
                    this.txtImAddress.Text = String.Empty;
                    this.txtIpPhone.Text = String.Empty;
                    this.txtManager.Text = String.Empty;
                    this.txtMobilePhone.Text = String.Empty;
                    this.txtName.Text = String.Empty;
                    this.txtPagerNumber.Text = String.Empty;
                    this.txtPostalAddress.Text = string.Empty;
                }
                else
                {
                    // Property values go straight into Text. A null property gives an empty box,
                    // which ScrapeUI may later write back as an empty string.
                    this.txtBusinessPhone.Text = _contact.BusinessPhone;
                    this.txtDepartment.Text = _contact.Department;
                    this.txtDescription.Text = _contact.Description;
                    this.txtEmail.Text = _contact.EMail;
                    this.txtFaxNumber.Text = _contact.FaxNumber;
                    this.txtHomePhone.Text = _contact.HomePhone;
                    this.txtImAddress.Text = _contact.IMAddress;
                    this.txtIpPhone.Text = _contact.IPPhone;
                    this.txtManager.Text = _contact.Manager;
                    this.txtMobilePhone.Text = _contact.MobilePhone;
                    this.txtName.Text = _contact.Name;
                    this.txtPagerNumber.Text = _contact.PagerNumber;
                    this.txtPostalAddress.Text = _contact.PostalAddress;

                    if (_contact != null)
                    {
                        // Recomputed for each non-null contact. For a null contact ReadOnly keeps
                        // whatever it was before.
                        this.ReadOnly = !this.CanWrite(_contact);
                    }

                    this.tlpAll.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // The error is not rethrown, so the SelectedContact setter still raises
                // SelectedContactChanged after a failed load.
                _Logger.ExceptionWithMethod(LogLevel.Debug, ex, nameof(UpdateUI));
                ANDrawingHelper.DisplayErrorMessage(this, null, null, ex);
            }
            finally
            {
                // Runs even after an exception, so a load always ends with IsInitializing off and
                // the control counted as not dirty.
                this.IsInitializing = false;
                this.IsDirty = false;
            }
        }
        #endregion

    }
}
