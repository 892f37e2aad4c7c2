/*
 * Lets a user view, create or edit one security mapping: its name, description, Windows account
 * (name plus SID) and the security identity it grants. The page works on either a persisted
 * AFSecurityMapping or, for a mapping not yet created, an AFSecurityMappingWrapper that holds the
 * pending values and a host machine for account lookups. In immediate mode each text box's
 * Validating or Commit event pushes its value through an Update* method into the wrapper;
 * otherwise the page is only marked dirty and Save writes every field at once. Save then calls
 * CreateNewMappingIfNeeded, which adds the mapping to the PISystem and switches the page over to
 * the new object. Programmatic field changes are bracketed by
 * SaveInitializingState/RestoreInitializingState, and the OK button is enabled only when name,
 * account and identity are all set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;

using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.PropertyPage
{
    public partial class AFGeneralSecurityMappingPage : AFPropertyPage
    {
        /// <summary>
        /// Holds the pending values and host machine for the mapping being edited; only the
        /// AFSecurityMappingWrapper setter assigns it, so reads elsewhere must go through that
        /// property's rules.
        /// </summary>
        private AFSecurityMappingWrapper _mappingWrapper;
        /// <summary>
        /// Set when the user changes the name box and never reset by this page after construction;
        /// it stops UpdateAccountFields from replacing a name the user typed, unless the box has
        /// since been emptied.
        /// </summary>
        private bool _wasNameEdited;
        /// <summary>
        /// Appended once to a suggested name when the PISystem already has a mapping with the plain
        /// account name, e.g. an account whose name is already taken as a mapping name yields that
        /// name followed by "*".
        /// </summary>
        internal const string uniqueNameSuffix = "*";
        /// <summary>
        /// Sets up help, the picker button image and the event wiring; each editable text box gets
        /// validate, commit and cancel handlers, and the name and account boxes also react to every
        /// text change.
        /// </summary>
        public AFGeneralSecurityMappingPage()
        {
            InitializeComponent();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-CA5D5F42-FFCD-49CB-A33F-CE246DDADF6D.html";

            btnSelectAccount.ImageList = AFImageList.ImageListSmallButton;
            btnSelectAccount.ImageIndex = (int)AFImageList.SmallButtonIndex.SecurityMapping;

            txtName.AfterTextChanged += new AFTextBoxCtrl.AfterTextChangedEventHandler(txtName_AfterTextChanged);
            txtName.Validating += new CancelEventHandler(txtName_Validating);
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);

            txtDescription.Validating += new CancelEventHandler(txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
            txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

            txtAccount.AfterTextChanged += new AFTextBoxCtrl.AfterTextChangedEventHandler(txtAccount_AfterTextChanged);
            txtAccount.Validating += new CancelEventHandler(txtAccount_Validating);
            txtAccount.Commit += new CommitEventHandler(txtAccount_Commit);
            txtAccount.CancelEdit += new CancelEditEventHandler(txtAccount_CancelEdit);

            // Workaround for a read-only TextBoxBase changing its back color:
            // use the background color of our AFTextBoxCtrl -- or whatever we change it to in the future.
            txtAccountSID.BackColor = txtAccountSID.BackColor;

            AlwayUpdateImmediately = true;
            SetUpdateImmediately(); // no need to show 'Properties' and 'Value' tabs

            _wasNameEdited = false;
        }

        /// <summary>
        /// Runs on each keystroke in the account box: any shown error and the red message in the
        /// SID box are cleared, since the text that produced them is being replaced.
        /// </summary>
        private void txtAccount_AfterTextChanged(object sender, System.EventArgs e)
        {
            if (this.errorProvider.GetError(txtAccount) != null)
            {
                this.errorProvider.SetError(txtAccount, null);
                txtAccountSID.Clear();
                txtAccountSID.ForeColor = SystemColors.WindowText;
            }

            // An emptied account box cannot form a saveable mapping, so recomputing the OK state
            // here disables OK at once rather than waiting for validation.
            if (string.IsNullOrEmpty(txtAccount.Text))
            {
                EnableMappingSaves();
            }
        }

        /// <summary>
        /// Resolves the typed account to a name and SID when the user leaves the box; a failed
        /// lookup shows the error and cancels validation so focus stays in the box.
        /// </summary>
        private void txtAccount_Validating(object sender, CancelEventArgs e)
        {
            // Only text the user is actively editing is checked; programmatic changes from the
            // page itself skip the lookup.
            if (!txtAccount.Editing)
                return;

            // An empty account is accepted without lookup; EnableMappingSaves leaves OK disabled
            // because all three required fields are not set.
            if (string.IsNullOrEmpty(txtAccount.Text))
            {
                EnableMappingSaves();
                return;
            }

            try
            {
                string accountName = txtAccount.Text;
                string accountSid = string.Empty;

                this.Cursor = Cursors.WaitCursor;
                try
                {
                    NTAccount ntAcct = new NTAccount(accountName);
                    SecurityIdentifier sidAcct = null;
                    string target = ((this.AFSecurityMappingWrapper == null) ? null : this.AFSecurityMappingWrapper.HostMachineName);

                    // The text may be a SID string rather than a name; parsing failure just means
                    // it is treated as a name below.
                    try { sidAcct = new SecurityIdentifier(txtAccount.Text); }
                    catch { /* ignore exception; it's just not a SID -- move on */ }

                    // Only account SIDs are turned back into names; if that lookup fails the typed
                    // SID text is kept as the name and the SID box still shows the SID.
                    if (sidAcct != null && sidAcct.IsAccountSid())
                    {   // need to resolve SID 'back' to account name
                        accountSid = sidAcct.ToString();
                        try { accountName = AF.UI.AFHelper.GetAccountName(sidAcct.Value, target); }
                        catch (Exception) {  /* couldn't convert the SID into a name, sorry */}
                    }
                    else
                    {
                        // Name-to-SID lookup against the wrapper's host machine (null when no
                        // wrapper); the returned name is then normalized from the SID so both
                        // boxes agree.
                        accountSid = UI.AFHelper.GetSIDfromAccountName(accountName, target).Value;
                        if (!string.IsNullOrEmpty(accountSid))
                        {   // try to get user name
                            accountName = AF.UI.AFHelper.GetAccountName(accountSid, target);
                            // don't care if GetAccountName() failed; just ignore it
                        }
                    }
                }
                catch (IdentityNotMappedException)
                {
                    // Either failure path shows the same invalid-account message in the error icon
                    // and in red in the SID box, and cancels so the user must correct it.
                    updateErrorProvider(Properties.Resources.ERR_InvalidAccountName);
                    e.Cancel = true;
                }
                catch (Exception)
                {
                    updateErrorProvider(Properties.Resources.ERR_InvalidAccountName);
                    e.Cancel = true;
                }
                // In deferred mode the page is marked dirty for Save; the resolved values are
                // still written to the fields and wrapper below in both modes.
                if (!e.Cancel &&
                    !UpdateImmediately)
                {
                    PageDirtyFlag = true;
                    e.Cancel = false;
                }
                // With initializing state held, the resolved name and SID replace the typed text
                // and may suggest a mapping name before UpdateAccount compares and stores the
                // account.
                if (!e.Cancel)
                {
                    try
                    {
                        SaveInitializingState(true);
                        this.errorProvider.SetError(txtAccount, null);
                        UpdateAccountFields(accountName, accountSid);

                        if (!UpdateAccount())
                        {
                            e.Cancel = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        updateErrorProvider(ex.Message);
                        txtName.Text = String.Empty;
                        e.Cancel = true;
                    }
                    finally
                    {
                        EnableMappingSaves();
                        RestoreInitializingState();
                    }
                }
            }
            finally
            {
                // The wait cursor is restored on every path, including the early cancel paths
                // inside the outer try.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows an account error in two places: the error icon beside the account box and red text
        /// in the read-only SID box, which txtAccount_AfterTextChanged clears on the next edit.
        /// </summary>
        private void updateErrorProvider(string errorMessage)
        {
            // need to adjust error icon position
            this.errorProvider.SetError(txtAccount, errorMessage);
            // Pulls the icon inside the box: the shift is the icon width plus the border width
            // (outer minus client width); e.g. a 16 px icon and a 4 px border give padding -20.
            int autoShift = this.errorProvider.Icon.Width + txtAccount.Bounds.Width - txtAccount.ClientRectangle.Width;
            this.errorProvider.SetIconPadding(txtAccount, -autoShift);
            txtAccountSID.ForeColor = Color.Red;
            txtAccountSID.Text = errorMessage;
        }

        /// <summary>
        /// Commit mirrors validation: deferred mode only marks the page dirty and reports success,
        /// while immediate mode reports failure when UpdateAccount caught an error.
        /// </summary>
        private void txtAccount_Commit(object sender, CommitEventArgs e)
        {
            if (!txtAccount.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateAccount())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Restores the account and SID from the wrapper when the user cancels an edit; a wrapper
        /// with no inner mapping counts as valid here, so new mappings restore their pending
        /// values.
        /// </summary>
        private void txtAccount_CancelEdit(object sender, System.EventArgs e)
        {
            if (MappingIsValid(this.AFSecurityMappingWrapper))
            {
                txtAccount.Text = this.AFSecurityMappingWrapper.Account;
                txtAccountSID.Text = this.AFSecurityMappingWrapper.AccountSID;
            }
            else if (MappingIsValid(this.AFSecurityMapping))
            {
                txtAccount.Text = this.AFSecurityMapping.Name;
            }
        }

        /// <summary>
        /// Fills the account from the security principal picker, which also supplies the machine
        /// the account belongs to; any exception from the picker or the update is swallowed.
        /// </summary>
        private void btnSelectAccount_Click(object sender, EventArgs e)
        {
            try
            {
                string accountName = string.Empty;
                string accountSid = string.Empty;
                string targetMachine = string.Empty;

                // The picker returns false when the user dismisses it, in which case nothing on
                // the page changes.
                if (AFOperations.PickSecurityPrincipal(this, this.PISystem, out targetMachine, out accountName, out accountSid, false))
                {
                    try
                    {
                        SaveInitializingState(true);
                        UpdateAccountFields(accountName, accountSid);

                        if (this.AFSecurityMappingWrapper != null)
                        {
                            // The picked machine is kept on the wrapper so later SID-to-name
                            // lookups and mapping creation use the same host.
                            this.AFSecurityMappingWrapper.HostMachineName = targetMachine;
                        }
                        // The return inside the try still runs the finally block, so OK enablement
                        // is recomputed and initializing state restored in deferred mode too.
                        if (!UpdateImmediately)
                        {
                            PageDirtyFlag = true;
                            return;
                        }

                        try
                        {
                            // Only InvalidOperationException is shown as an account error and
                            // clears the name, which disables OK; other exceptions reach the outer
                            // catch and are dropped.
                            UpdateAccount();
                        }
                        catch (InvalidOperationException error)
                        {
                            updateErrorProvider(error.Message);
                            txtName.Text = String.Empty;
                        }
                    }
                    finally
                    {
                        EnableMappingSaves();
                        RestoreInitializingState();
                    }

                    // Reached only in immediate mode; the page is marked dirty even after a
                    // successful immediate update.
                    PageDirtyFlag = true;
                }
            }
            catch (Exception)
            {
            }
        }

        // Automatically adjust all of the fields but do nothing with the underlying object.
        protected void UpdateAccountFields(string accountName, string accountSID)
        {
            // Each non-empty value goes both to its text box and to the wrapper; an empty value
            // leaves the current box and wrapper value untouched.
            AFSecurityMappingWrapper wrapper = this.AFSecurityMappingWrapper;

            if (!string.IsNullOrEmpty(accountName) &&
                !string.IsNullOrEmpty(accountSID))
            {
                // A name is suggested only when both name and SID resolved and the user has not
                // typed a name or has cleared it again.
                if (!_wasNameEdited ||
                    (_wasNameEdited && string.IsNullOrEmpty(txtName.Text)))
                {   // only suggest a name if they haven't entered one already or it's been cleared
                    string name = accountName;
                    // Only the plain account name is checked against existing mappings; a single
                    // suffix is added when it is taken.
                    if ((this.PISystem != null) &&
                        (this.PISystem.SecurityMappings != null) &&
                        (this.PISystem.SecurityMappings.Contains(accountName)))
                    {
                        name = accountName + uniqueNameSuffix;
                    }

                    txtName.Text = name;
                    if (wrapper != null)
                    {
                        wrapper.Name = name;
                    }

                    PageDirtyFlag = true;
                }
            }
            // do not suggest a description since we don't have enough info to make one up

            if (!string.IsNullOrEmpty(accountName))
            {
                // Marking dirty on each applied value makes Save run its write path even when the
                // change came from the picker.
                txtAccount.Text = accountName;
                if (wrapper != null)
                {
                    wrapper.Account = accountName;
                }

                PageDirtyFlag = true;
            }
            if (!string.IsNullOrEmpty(accountSID))
            {
                txtAccountSID.Text = accountSID;
                if (wrapper != null)
                {
                    wrapper.AccountSID = accountSID;
                }

                PageDirtyFlag = true;
            }
        }

        /// <summary>
        /// Writes the account box into the wrapper when it differs from the persisted mapping's
        /// account (empty for a new mapping); returns true on success or no change, false after
        /// showing a retry/cancel error.
        /// </summary>
        protected bool UpdateAccount()
        {
            bool bSetFocusToControl = false;
            string caption = AFObjectName;

            // The comparison base comes from the persisted mapping, not the wrapper, so repeated
            // immediate updates for a new mapping are always compared against empty.
            string oldAccountName = (this.AFSecurityMapping == null) ? string.Empty : this.AFSecurityMapping.Account;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                //Save to the AF object.
                AFSecurityMappingWrapper mappingWrapper = this.AFSecurityMappingWrapper;
                // Name is reapplied right after Account because assigning Account can change the
                // wrapper's name; the user's name box wins.
                if (MappingIsValid(mappingWrapper) &&
                    Changed(oldAccountName, txtAccount))
                {
                    mappingWrapper.Account = txtAccount.Text;
                    // setting the Account will also suggest a new name; need to check it
                    mappingWrapper.Name = txtName.Text;

                    AFOperations.SetLastOperationToNow();
                }
                bSetFocusToControl = true;
            }
            catch (Exception ex)
            {
                // Errors are reported against the account box with the object's caption, and the
                // method returns false so callers cancel validation or commit.
                DisplayRetryCancel(txtAccount, GetCaption(caption), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSetFocusToControl;
        }

        /// <summary>
        /// Only a real text change sets the sticky edited flag, so programmatic assignments of the
        /// same text do not lock out name suggestions.
        /// </summary>
        private void txtName_AfterTextChanged(object sender, System.EventArgs e)
        {
            if (txtName.TextHasChanged)
                _wasNameEdited = true;

            EnableMappingSaves();
        }

        /// <summary>
        /// After the base finishes switching modes, the three text boxes are told whether to issue
        /// a cancel while editing, matching the current mode.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
            txtAccount.IssueCancelIfEditing = UpdateImmediately;
        }

        /// <summary>
        /// An empty name is accepted so the user can leave the box; EnableMappingSaves then keeps
        /// OK disabled until a name is entered.
        /// </summary>
        private void txtName_Validating(object sender, CancelEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (string.IsNullOrEmpty(txtName.Text))
            {
                EnableMappingSaves();
                return;
            }

            try
            {
                // Deferred mode never cancels validation; values are checked when Save runs.
                if (!UpdateImmediately)
                {
                    PageDirtyFlag = true;
                    e.Cancel = false;
                    return;
                }

                // OK enablement is recomputed in the finally block whether UpdateName succeeded,
                // failed or was skipped.
                if (!UpdateName())
                {
                    e.Cancel = true;
                }
            }
            finally
            {
                EnableMappingSaves();
            }
        }

        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateName())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Cancelling a name edit prefers the persisted mapping's name and falls back to the
        /// wrapper's pending name for new mappings.
        /// </summary>
        private void txtName_CancelEdit(object sender, System.EventArgs e)
        {
            if (MappingIsValid(this.AFSecurityMapping))
            {
                txtName.Text = this.AFSecurityMapping.Name;
            }
            else if (this.AFSecurityMappingWrapper != null)
            {
                txtName.Text = this.AFSecurityMappingWrapper.Name;
            }
        }

        /// <summary>
        /// Writes a changed name into the wrapper; on failure the message is shown through the
        /// account error display and the name box is cleared so OK is disabled until a valid name
        /// is typed.
        /// </summary>
        protected bool UpdateName()
        {
            bool bSetFocusToControl = false;
            string caption = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                //Save to the AF object.
                AFSecurityMappingWrapper mappingWrapper = this.AFSecurityMappingWrapper;
                if (MappingIsValid(mappingWrapper) && Changed(mappingWrapper.Name, txtName))
                {
                    mappingWrapper.Name = txtName.Text;

                    AFOperations.SetLastOperationToNow();
                }
                bSetFocusToControl = true;
            }
            catch (Exception ex)
            {
                // Clearing the name triggers its text-changed handling; EnableMappingSaves is
                // called again here so OK reflects the emptied name.
                updateErrorProvider(ex.Message);
                txtName.Text = String.Empty;
                EnableMappingSaves();
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSetFocusToControl;
        }

        /// <summary>
        /// Description has no empty check because it is optional; it never affects OK enablement.
        /// </summary>
        private void txtDescription_Validating(object sender, CancelEventArgs e)
        {
            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateDescription())
            {
                e.Cancel = true;
            }
        }

        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateDescription())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Restores the wrapper's description only; for a wrapper without an inner mapping this
        /// still counts as valid.
        /// </summary>
        private void txtDescription_CancelEdit(object sender, System.EventArgs e)
        {
            if (MappingIsValid(this.AFSecurityMappingWrapper))
            {
                txtDescription.Text = this.AFSecurityMappingWrapper.Description;
            }
        }

        /// <summary>
        /// Same compare-then-write pattern as UpdateName, but a description change does not record
        /// the last-operation time.
        /// </summary>
        protected bool UpdateDescription()
        {
            bool bSetFocusToControl = false;
            string caption = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                //Save to the AF object.
                AFSecurityMappingWrapper mappingWrapper = this.AFSecurityMappingWrapper;
                // Failures are shown in a retry/cancel dialog for the description box and the
                // method returns false.
                if (MappingIsValid(mappingWrapper) && Changed(mappingWrapper.Description, txtDescription))
                {
                    mappingWrapper.Description = txtDescription.Text;
                }
                bSetFocusToControl = true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(txtDescription, GetCaption(caption), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSetFocusToControl;
        }

        /// <summary>
        /// The combo box has no validate/commit cycle, so the committed selection is the point at
        /// which the identity is stored or the page marked dirty.
        /// </summary>
        private void cmbSecurityIdentity_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            this.UpdateSecurityIdentity();
        }

        /// <summary>
        /// Stores the chosen identity on the wrapper and recomputes OK; the boolean result is not
        /// used by the selection handler.
        /// </summary>
        protected bool UpdateSecurityIdentity()
        {
            bool bSetFocusToControl = false;
            string caption = AFObjectName;

            // For a new mapping the baseline is null, so any selected identity counts as a change;
            // the comparison is by reference.
            AFSecurityIdentity oldIdentity = ((this.AFSecurityMapping == null) ? null : this.AFSecurityMapping.SecurityIdentity);
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFSecurityMappingWrapper mappingWrapper = this.AFSecurityMappingWrapper;
                //Save to the AF object.
                if (MappingIsValid(mappingWrapper))
                {
                    AFSecurityIdentity newIdentity = cmbSecurityIdentity.SelectedItem as AFSecurityIdentity;
                    if (oldIdentity != newIdentity)
                    {
                        mappingWrapper.SecurityIdentity = newIdentity;

                        AFOperations.SetLastOperationToNow();
                    }
                }
                bSetFocusToControl = true;
            }
            catch (Exception ex)
            {
                // Errors are shown through the account error display and the name is cleared,
                // which disables OK.
                updateErrorProvider(ex.Message);
                txtName.Text = String.Empty;
            }
            finally
            {
                EnableMappingSaves();
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bSetFocusToControl;
        }

        /// <summary>
        /// Validates every child control first, then writes name, description and identity to the
        /// persisted mapping, or, for a new mapping, name, description, account and identity to the
        /// wrapper before creating the mapping; base.Save runs only if this succeeded.
        /// </summary>
        public override bool Save()
        {
            bool returnValue = true;
            try
            {
                if (IsDirty)
                {
                    try
                    {
                        // Any early return or exception below still passes through the finally
                        // block, which resets focus and restores initializing state.
                        SaveInitializingState(true);

                        //Call CT validation. Otherwise we will miss some controls that didn't change
                        if (this.Validate(true) == false)
                        {
                            return false;
                        }

                        // The account of an existing mapping is not written here; ReadOnlyUpdated
                        // locks the account box for existing mappings.
                        AFSecurityMapping mapping = this.AFSecurityMapping;
                        if (MappingIsValid(mapping))
                        {   // Save changes for an existing mapping
                            // The focus target is set before each write so that if that write
                            // throws, ResetControlFocus can return the user to the field that
                            // failed.
                            mSetFocusControl = txtName;
                            if (Changed(mapping.Name, txtName))
                            {
                                mapping.Name = txtName.Text;
                                AFOperations.SetLastOperationToNow();
                            }

                            mSetFocusControl = txtDescription;
                            if (Changed(mapping.Description, txtDescription))
                            {
                                mapping.Description = txtDescription.Text;
                            }

                            mSetFocusControl = cmbSecurityIdentity;
                            AFSecurityIdentity selectedIdentity = cmbSecurityIdentity.SelectedItem as AFSecurityIdentity;
                            if (selectedIdentity != mapping.SecurityIdentity)
                            {
                                mapping.SecurityIdentity = selectedIdentity;
                            }

                            mSetFocusControl = null; //Prevent focus loss recovery from setting focus
                        }
                        else
                        {   // Save changes for a new mapping / wrapper.
                            AFSecurityMappingWrapper mappingWrapper = this.AFSecurityMappingWrapper;
                            if (mappingWrapper != null)
                            {
                                mSetFocusControl = txtName;
                                if (Changed(mappingWrapper.Name, txtName))
                                {
                                    mappingWrapper.Name = txtName.Text;
                                    AFOperations.SetLastOperationToNow();
                                }

                                mSetFocusControl = txtDescription;
                                if (Changed(mappingWrapper.Description, txtDescription))
                                {
                                    mappingWrapper.Description = txtDescription.Text;
                                }

                                mSetFocusControl = txtAccount;
                                if (Changed(mappingWrapper.Account, txtAccount))
                                {
                                    mappingWrapper.Account = txtAccount.Text;
                                }

                                mSetFocusControl = cmbSecurityIdentity;
                                AFSecurityIdentity selectedIdentity = cmbSecurityIdentity.SelectedItem as AFSecurityIdentity;
                                if (selectedIdentity != mappingWrapper.SecurityIdentity)
                                {
                                    mappingWrapper.SecurityIdentity = selectedIdentity;
                                }

                                // Creation happens only after all pending values are on the
                                // wrapper, since the new mapping is built from the wrapper's name,
                                // account and identity.
                                CreateNewMappingIfNeeded();

                                mSetFocusControl = null; //Prevent focus loss recovery from setting focus
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any write or creation error is shown with the save-failure caption and
                        // makes Save return false so the base save is skipped.
                        DrawingHelper.DisplayErrorMessage(this, Properties.Resources.CAPTION_UnableToSaveMapping, null, ex);
                        returnValue = false;
                    }
                    finally
                    {
                        ResetControlFocus();
                        RestoreInitializingState();
                    }
                }
                else
                {   // validate in case something never changed and wasn't saved
                    // A clean page is still validated so a required field left untouched can block
                    // the save.
                    if (this.Validate(true) == false)
                    {
                        returnValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, Properties.Resources.CAPTION_UnableToSaveMapping, null, ex);
                returnValue = false;
            }

            // The base save runs only when this page's own save and validation succeeded.
            return returnValue ? base.Save() : false;
        }

        //Implement our AFObject default property to navigate control to AF
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFObject
        {
            // Returns the persisted mapping when there is one, else the wrapper standing in for a
            // mapping not yet created.
            get
            {
                if (this.AFSecurityMapping != null)
                    return this.AFSecurityMapping;

                return this.AFSecurityMappingWrapper;
            }

            // Accepts a wrapper directly or wraps a mapping; any other type leaves the current
            // object unchanged, though the page is still flagged for refilling.
            set
            {
                AFSecurityMappingWrapper mappingWrapper = value as AFSecurityMappingWrapper;
                if (mappingWrapper != null)
                {
                    this.AFSecurityMappingWrapper = mappingWrapper;
                }
                else
                {
                    AFSecurityMapping mapping = value as AFSecurityMapping;
                    if (mapping != null)
                    {
                        // A mapping already held by the current wrapper is not rewrapped, so the
                        // wrapper's host machine and pending values survive.
                        if ((this.AFSecurityMappingWrapper == null) ||
                            ((this.AFSecurityMappingWrapper != null) && (this.AFSecurityMappingWrapper.Mapping != mapping)))
                        {
                            this.AFSecurityMappingWrapper = new AFSecurityMappingWrapper(mapping.PISystem, mapping);
                        }
                    }
                }

                FillInTheFields = true;
            }
        }

        /// <summary>
        /// The identity list is emptied too, because FillInFields repopulates it from the target
        /// PISystem each time.
        /// </summary>
        protected override void ClearFields()
        {
            txtName.Text = String.Empty;
            txtDescription.Text = String.Empty;
            txtAccount.Text = String.Empty;
            txtAccountSID.Text = String.Empty;

            cmbSecurityIdentity.Items.Clear();
        }

        /// <summary>
        /// Rebuilds every field from the persisted mapping, or for a new mapping only the identity
        /// list and selection from the wrapper; name, description and account boxes stay empty in
        /// that case.
        /// </summary>
        protected override void FillInFields()
        {
            // Returns at once while Initializing is true, so a fill requested during another
            // programmatic update does nothing.
            if (Initializing == true)
                return;

            try
            {
                SaveInitializingState(true);

                ClearFields();

                PISystem targetSystem = null;
                AFSecurityIdentity targetIdentity = null;

                AFSecurityMapping mapping = this.AFSecurityMapping;
                if (mapping == null)
                {
                    if (this.AFSecurityMappingWrapper != null)  // existing mapping that hasn't been wrapped yet or a new one
                    {
                        targetSystem = this.AFSecurityMappingWrapper.PISystem;
                        targetIdentity = this.AFSecurityMappingWrapper.SecurityIdentity;
                    }
                }
                else
                {
                    targetSystem = mapping.PISystem;
                    txtName.Text = mapping.Name;
                    txtDescription.Text = mapping.Description;

                    // may need to look up user name from SID
                    string accountString = mapping.Account;
                    if (!string.IsNullOrEmpty(accountString))
                    {   // the Account is always a SID and we need to stick with that, so this is really just eye candy
                        string target = ((this.AFSecurityMappingWrapper == null) ? null : this.AFSecurityMappingWrapper.HostMachineName);
                        // The stored account is a SID; if it cannot be resolved to a name, both
                        // the account and SID boxes stay blank.
                        string accountName = AF.UI.AFHelper.GetAccountName(accountString, target);
                        if (!string.IsNullOrEmpty(accountName))
                        {   // valid SID given
                            txtAccount.Text = accountName;
                            txtAccountSID.Text = accountString;
                        }
                    }
                    targetIdentity = mapping.SecurityIdentity;
                }

                // Only identities for which the helper reports write-data permission are offered;
                // without a PISystem the list stays empty and OK cannot be enabled.
                if (targetSystem != null)
                {
                    foreach (AFSecurityIdentity identity in targetSystem.SecurityIdentities)
                    {
                        if (AFHelper.HasWriteDataPermission(identity))
                            cmbSecurityIdentity.Items.Add(identity);
                    }
                    if (targetIdentity != null)
                    {
                        // The stored identity is selected only when one exists; a new mapping
                        // without one leaves the combo box unselected.
                        cmbSecurityIdentity.AFSelection = targetIdentity;
                    }
                }
                EnableMappingSaves();
            }

            catch (Exception)
            {
            }

            finally
            {
                // Read-only state is recomputed even when filling threw, since exceptions above
                // are swallowed.
                ReadOnlyUpdated((this.ReadOnly || this.IsSecurityReadOnly));
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Locks fields from the read-only flag and the mapping's state: an invalid persisted
        /// mapping or a page with neither mapping nor wrapper is fully read-only, and an existing
        /// mapping's account cannot be changed.
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            bool existingMapping = false;
            bool mappingIdentityChange = false;

            AFSecurityMapping mapping = this.AFSecurityMapping;
            if (mapping != null)
            {
                // A persisted mapping that fails AFValid forces every field read-only regardless
                // of the flag passed in.
                if (!MappingIsValid(mapping))
                {
                    bReadOnly = true;
                }
                existingMapping = true;
                // For a persisted mapping the identity is locked only when a wrapper exists and
                // disallows identity changes.
                mappingIdentityChange = ((this.AFSecurityMappingWrapper == null) ? false : !this.AFSecurityMappingWrapper.AllowIdentityChange);
            }
            else
            {
                if (this.AFSecurityMappingWrapper != null)
                {
                    // A wrapper around an existing mapping also locks the account; for a new
                    // wrapper the identity is locked only if changes are disallowed and an
                    // identity is already set.
                    existingMapping = (this.AFSecurityMappingWrapper.Mapping != null);
                    mappingIdentityChange = (!this.AFSecurityMappingWrapper.AllowIdentityChange &&
                                             (this.AFSecurityMappingWrapper.SecurityIdentity != null));
                }
                else
                {   // not much point in editing a blank page unless you plan to set it...
                    bReadOnly = true;
                }
            }
            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;
            // For example, an existing mapping on a writable page leaves name and description
            // editable but disables the account box and the picker button.
            txtAccount.ReadOnly = (bReadOnly || existingMapping);
            btnSelectAccount.Enabled = !(bReadOnly || existingMapping);
            cmbSecurityIdentity.ReadOnly = (bReadOnly || mappingIdentityChange);
        }

        //Implement our mapping object default property to navigate control to AF
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFSecurityMapping AFSecurityMapping
        {
            // Yields null for a new mapping, because the wrapper setter stores the wrapper itself
            // as the base object when it has no inner mapping.
            get
            {
                return mAFObject as AFSecurityMapping;
            }

            set
            {
                // Event subscriptions for the previous object are dropped before switching, and
                // base update loading is suppressed until the fields are refilled.
                this.RemoveAllAFEvents();

                IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
                // Reading back after the base assignment handles values that are not mappings,
                // which leave no mapping to wrap.
                AFSecurityMapping mapping = mAFObject as AFSecurityMapping;
                if (mapping != null)
                {
                    // An existing wrapper is retargeted rather than replaced, so its host machine
                    // name and settings carry over to the new mapping.
                    if (this.AFSecurityMappingWrapper == null)
                    {
                        this.AFSecurityMappingWrapper = new AFSecurityMappingWrapper(mapping.PISystem, mapping);
                    }
                    else if (this.AFSecurityMappingWrapper.Mapping != mapping)
                    {
                        this.AFSecurityMappingWrapper.Mapping = mapping;
                    }
                    AddObjectEvent(mapping.PISystem);
                }

                FillInFields();
                IgnoreBaseUpdateLoad = false;
            }
        }

        //NOTE: This page will not validate values.
        //Defer to caller to use the AFSecurityMapping setter to wrap values in a AFSecurityMappingWrapper object.
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal AFSecurityMappingWrapper AFSecurityMappingWrapper
        {
            get
            {
                return _mappingWrapper;
            }

            set
            {
                // Same event and load bracketing as the AFSecurityMapping setter.
                this.RemoveAllAFEvents();

                IgnoreBaseUpdateLoad = true;
                // The base object is the inner mapping when there is one, otherwise the wrapper
                // itself, which is what lets AFSecurityMapping tell new and existing mappings
                // apart.
                if ((value != null) && (value.Mapping != null))
                {
                    base.AFObject = value.Mapping;
                }
                else
                {
                    base.AFObject = value;
                }

                // The field must be set before FillInFields, which reads the wrapper for the
                // PISystem, identity and host machine.
                _mappingWrapper = value;
                FillInFields();

                if (value != null)
                {
                    AddObjectEvent(value.PISystem);
                }

                IgnoreBaseUpdateLoad = false;
            }
        }

        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal PISystem PISystem
        {
            // Prefers the persisted mapping's system and falls back to the wrapper's for a mapping
            // not yet created; null when neither is set.
            get
            {
                PISystem value = null;
                if (this.AFSecurityMapping != null)
                {
                    value = this.AFSecurityMapping.PISystem;
                }
                else if (this.AFSecurityMappingWrapper != null)
                {
                    value = this.AFSecurityMappingWrapper.PISystem;
                }
                return value;
            }
        }
        
        /// <summary>
        /// Determine if a AFSecurityMapping in a AFSecurityMappingWrapper
        /// or a AFSecurityMapping is valid
        /// </summary>
        private bool MappingIsValid(object mappingObj)
        {
            // A wrapper with no inner mapping is treated as valid because it represents a new
            // mapping; a wrapper with one defers to AFValid on that mapping, and any other object
            // to AFValid directly.
            bool bIsValid = true;
            AFSecurityMappingWrapper mappingWrapper = mappingObj as AFSecurityMappingWrapper;
            if (mappingWrapper != null)
            {
                if (mappingWrapper.Mapping != null)
                {
                    return AFValid(mappingWrapper.Mapping);
                }
            }
            else
            {
                bIsValid = AFValid(mappingObj);
            }
            return bIsValid;
        }

        /// <summary>
        /// Returns, and applies to the OK button, whether the page can save: account, name and
        /// identity must all be set; e.g. a name and account with no identity selected gives false.
        /// </summary>
        protected bool EnableMappingSaves()
        {
            bool bEnableSaves =
                (!string.IsNullOrEmpty(txtAccount.Text) &&
                 !string.IsNullOrEmpty(txtName.Text) &&
                 (cmbSecurityIdentity.AFSelection != null));
            EnableParentOk(bEnableSaves);
            return bEnableSaves;
        }

        protected void EnableParentOk(bool enable)
        {
            // Only a parent AFPropertySheet has an OK button to toggle; in any other host this
            // does nothing.
            AFPropertySheet propSheet = this.ParentForm as AFPropertySheet;
            if (propSheet != null)
            {
                propSheet.OkButtonEnabled = enable;
            }
        }

        /// <summary>
        /// Creates the persisted mapping from the wrapper once, when there is no mapping yet and
        /// all required fields are filled; otherwise it returns without changes.
        /// </summary>
        protected void CreateNewMappingIfNeeded()
        {
            AFSecurityMapping newMapping = null;
            // this.AFSecurityMapping will return an existing mapping or a newly created one.
            // Sequence of operations:
            //   1). select a name (not yet applied)
            //      - new AFSecurityMapping is NOT created
            //      - old AFSecurityMapping is NULL
            //   2). select an account (use the name)
            //      - new AFSecurityMapping is CREATED
            //      - old AFSecurityMapping is NULL
            //   3a). clear the account (undo everything)
            //        - new AFSecurityMapping is DELETED (unless previously existing)
            //   3b). commit the mapping (ok button / control is dirty)
            //        new AFSecurityMapping is propagated to AFSecurityMappingWrapper
            if ((this.AFSecurityMappingWrapper != null) &&
                (this.AFSecurityMapping == null) &&
                (EnableMappingSaves()))
            {
                // The wrapper's account text is used as the account name for the new mapping.
                NTAccount account = new NTAccount(this.AFSecurityMappingWrapper.Account);
                try
                {
                    newMapping = this.AFSecurityMappingWrapper.PISystem.SecurityMappings.Add(
                        this.AFSecurityMappingWrapper.Name,
                        account,
                        this.AFSecurityMappingWrapper.SecurityIdentity);
                }
                catch (IdentityNotMappedException)
                {   // may need a particular host
                    // If the account cannot be mapped locally, creation is retried against the
                    // wrapper's host machine; a failure here propagates to Save.
                    newMapping = this.AFSecurityMappingWrapper.PISystem.SecurityMappings.Add(
                        this.AFSecurityMappingWrapper.Name,
                        account,
                        this.AFSecurityMappingWrapper.SecurityIdentity,
                        this.AFSecurityMappingWrapper.HostMachineName);
                }
                if (newMapping != null)
                {
                    // An empty description is not copied, leaving the new mapping's default in
                    // place.
                    if (!string.IsNullOrEmpty(this.AFSecurityMappingWrapper.Description))
                    {
                        newMapping.Description = this.AFSecurityMappingWrapper.Description;
                    }
                    // Switching the page to the new mapping retargets the wrapper and refills the
                    // fields, so later edits go to the persisted object.
                    this.AFSecurityMapping = newMapping;
                }
            }
        }
    }
}
