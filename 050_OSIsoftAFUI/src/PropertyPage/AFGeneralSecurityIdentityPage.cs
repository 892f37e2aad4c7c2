using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Page that allows the user to edit the name, description & enabled status of an AFSecurityIdentity object
    /// </summary>
    public class AFGeneralSecurityIdentityPage : AFPropertyPage
	{
		#region Private member variables

		private IContainer components;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkIsEnabled;

		#endregion
	
		#region Construction

        /// <summary>
        /// Constructor for the AFGeneralSecurityIdentityPage User Control.
        /// </summary>
        public AFGeneralSecurityIdentityPage()
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set help file & topic for the dialog
			HelpFile = "AF.chm";
			HelpTopic = "GUID-304D5FD3-35B1-4550-A37E-A167311EE415.html";

			// Add event hook for validating the control's data
			txtName.Validating += new CancelEventHandler(txtName_Validating);
			txtName.Commit += new CommitEventHandler(txtName_Commit);
			txtDescription.Validating += new CancelEventHandler(txtDescription_Validating);
			txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);

			// Add event hook for canceling edits
			txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);
			txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

			// Initialize control state & form data
			SetUpdateImmediately();
        }
		
		/// <summary>
		/// Called after the control's update immediately setting is set to its correct state
		/// </summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete();

			// Edits are cancelled only in immediate mode. In deferred mode, pending text stays
			// until Save.
			txtName.IssueCancelIfEditing = UpdateImmediately;
			txtDescription.IssueCancelIfEditing = UpdateImmediately;
		}

		/// <summary>
		/// Cancel edits event
		/// </summary>
		private void txtDescription_CancelEdit(object sender, EventArgs e)
		{
			// Restores the stored value only when an identity is present. Otherwise the typed text
			// is left as is.
			if (AFValid(AFSecurityIdentity))
				txtDescription.Text = AFSecurityIdentity.Description;
		}

        /// <summary>
		/// Cancel edits event
		/// </summary>
		private void txtName_CancelEdit(object sender, EventArgs e)
		{
			if (AFValid(AFSecurityIdentity))
                txtName.Text = AFSecurityIdentity.Name;
		}

		/// <summary>
		/// Control commit events
		/// </summary>
		private void txtName_Commit(object sender, CommitEventArgs e)
		{
			if (!txtName.Editing)	// No change made to control, commit is not needed
				return;

			// Deferred mode accepts the edit and marks the page dirty. Immediate mode writes now
			// and rejects the commit if the write fails.
			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
			}
			else if (!UpdateName())
				e.CommitSuccessful = false;
		}

        /// <summary>
        /// Control validating events
        /// </summary>
        private void txtName_Validating(object sender, CancelEventArgs e)
		{
			if (!txtName.Editing)	// No change made to control, validation is not needed
				return;

			// Cancelling validation on a failed write keeps focus in the field, so the user can
			// retry or cancel.
			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
			}
			else if (!UpdateName())
				e.Cancel = true;
		}

		/// <summary>
		/// Control commit events
		/// </summary>
		private void txtDescription_Commit(object sender, CommitEventArgs e)
		{
			if (!txtDescription.Editing)	// No change made to control, commit is not needed
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
			}
			else if (!UpdateDescription())
				e.CommitSuccessful = false;
		}

		/// <summary>
		/// Control validating events
		/// </summary>
		private void txtDescription_Validating(object sender, CancelEventArgs e)
		{
			if (!txtDescription.Editing)	// No change made to control, validation is not needed
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
			}
			else if (!UpdateDescription())
				e.Cancel = true;
		}
        #endregion  // Construction

        #region Event Handlers

        /// <summary>
        /// Update the name of the AFSecurityIdentity object
        /// </summary>
        protected bool UpdateName()
		{
			bool bSuccess = false;
			// The name is captured before any write so that the retry/cancel caption shows the
			// name the identity had before this rename attempt.
			string oldName = AFObjectName;

			try
			{
				Cursor = Cursors.WaitCursor;
				// Raising the initializing state stops programmatic control changes from
				// re-entering the change handlers. The finally block always restores it, even when
				// the write throws.
				SaveInitializingState(true);

                AFSecurityIdentity identity = AFSecurityIdentity;
                if (AFValid(identity) && Changed(oldName, txtName))
                {
                    identity.Name = txtName.Text;
                    AFOperations.SetLastOperationToNow();
                }

				// Success also covers the no-op case: nothing changed, or no valid identity.
				bSuccess = true;
			}
			catch (Exception ex)
			{
				// Failure returns false, so the commit or validating handler rejects the edit.
				DisplayRetryCancel(txtName, GetCaption(oldName), ex);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return bSuccess;
		}
            
        /// <summary>
        /// Update the description of the AFSecurityIdentity object
        /// </summary>
        protected bool UpdateDescription()
        {
            bool bSuccess = false;
            // The identity's name is used only for the error caption. The change test compares
            // against the stored description.
            string oldName = AFObjectName;

            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFSecurityIdentity identity = AFSecurityIdentity;
                if (AFValid(identity) && Changed(identity.Description, txtDescription))
                    identity.Description = txtDescription.Text;

                bSuccess = true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(txtDescription, GetCaption(oldName), ex);
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }

            return bSuccess;
        }

		/// <summary>
		/// Save current child values, overrides base form
		/// </summary>
		public override bool Save()
		{
			if (IsDirty)
			{
				try
				{
					SaveInitializingState(true);

					// A failed validation returns false without calling base.Save(). The finally
					// block still resets focus and initializing state.
					if (!Validate(true))
						return false;

					AFSecurityIdentity identity = AFSecurityIdentity;
					if (AFValid(identity))
					{
						// Before each write, mSetFocusControl names the field being written. If an
						// assignment throws, the finally block runs with the failing control still
						// recorded. It is cleared only after all three writes succeed.
						mSetFocusControl = txtName;
						if (Changed(identity.Name, txtName))
						{
							identity.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }

						mSetFocusControl = txtDescription;
						if (Changed(identity.Description, txtDescription))
							identity.Description = txtDescription.Text;

						mSetFocusControl = chkIsEnabled;
						if (identity.IsEnabled != chkIsEnabled.Checked)
							identity.IsEnabled = chkIsEnabled.Checked;
						mSetFocusControl = null;
					}
				}
				catch (Exception)
				{
					// Rethrown unchanged. The catch exists only alongside the finally cleanup.
					throw;
				}
				finally
				{
					ResetControlFocus();
					RestoreInitializingState();
				}
			}

			return base.Save();
		}

		#endregion	// Event Handlers

		#region Properties

		/// <summary>
		/// Gets or sets the AF Object
		/// </summary>
		[Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object AFObject
		{
			get
			{
				return AFSecurityIdentity;
			}
			set
			{
                // A value that is not an AFSecurityIdentity, including null, is ignored and the
                // current object stays. Null can be set only through AFSecurityIdentity.
                AFSecurityIdentity identity = value as AFSecurityIdentity;
				if (identity != null)
					AFSecurityIdentity = identity;
			}
		}

		/// <summary>
		/// Clears all of the fields for this page (e.g. when switching to a null object)
		/// </summary>
		protected override void ClearFields()
		{
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            chkIsEnabled.Checked = false;
        }

		/// <summary>
		/// Fills in all of the fields for this page
		/// </summary>
		protected override void FillInFields()
		{
			// A fill requested during another update is skipped, so it cannot overwrite values
			// being written.
			if (Initializing)
				return;

			try
			{
				SaveInitializingState(true);

                AFSecurityIdentity identity = mAFObject as AFSecurityIdentity;
                if (identity == null)
				{
					ClearFields();
                    return;
				}

				txtName.Text = identity.Name;
                txtDescription.Text = identity.Description;
                chkIsEnabled.Checked = identity.IsEnabled;
            }
			catch (Exception)
			{
			}
			finally
			{
				// Runs even when the object is null or reading it throws, so the controls always
				// reflect the current read-only state.
				ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);	// Make sure the read only settings on the controls are correct
				RestoreInitializingState();
			}
		}

        /// <summary>
        /// Updates the controls to reflect the new read only state.  
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // Without a valid identity the fields are locked regardless of the requested state.
            if (!AFValid(AFSecurityIdentity))
                bReadOnly = true;

            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;

            chkIsEnabled.Enabled = (!bReadOnly);
        }

        /// <summary>
        /// Gets or sets the currently selected AFSecurityIdentity
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFSecurityIdentity AFSecurityIdentity
        {
            get
            {
				return mAFObject as AFSecurityIdentity;
			}
			set
			{
				// Subscriptions for the previous object are dropped before switching. The PISystem
				// event is added only for a non-null identity.
				RemoveAllAFEvents();
				IgnoreBaseUpdateLoad = true;
				base.AFObject = value;
				// Fields are filled explicitly while the base load is suppressed. A null object
				// leaves the fields cleared.
				FillInFields();

                AFSecurityIdentity identity = mAFObject as AFSecurityIdentity;
                if (identity != null)
					AddObjectEvent(identity.PISystem);

				IgnoreBaseUpdateLoad = false;
			}
		}

        #endregion // Properties

        private void chkIsEnabled_CheckedChanged(object sender, EventArgs e)
		{
			// ClearFields and FillInFields set Checked while initializing. This guard keeps those
			// changes from marking the page dirty or writing to the identity.
			if (Initializing)
				return;

			// In deferred mode the change only marks the page dirty. Save applies it later.
			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				return;
			}

			try
			{
				SaveInitializingState(true);

				AFSecurityIdentity identity = AFSecurityIdentity;
                if (AFValid(identity) && (identity.IsEnabled != chkIsEnabled.Checked))
                    identity.IsEnabled = chkIsEnabled.Checked;
            }
			catch (Exception ex)
			{
				DisplayRetryCancel(chkIsEnabled, GetCaption(AFObjectName), ex);
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Clean-up our data
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralSecurityIdentityPage));
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkIsEnabled = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // chkIsEnabled
            // 
            resources.ApplyResources(this.chkIsEnabled, "chkIsEnabled");
            this.chkIsEnabled.Name = "chkIsEnabled";
            this.chkIsEnabled.UseVisualStyleBackColor = true;
            this.chkIsEnabled.CheckedChanged += new System.EventHandler(this.chkIsEnabled_CheckedChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkIsEnabled);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralSecurityIdentityPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
