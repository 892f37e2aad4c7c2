using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Category property page: the name and description of an element, attribute, analysis, reference type or table category.
    /// </summary>
    public class AFGeneralCategoryPage : AFPropertyPage
    {
        #region Control Methods

        public AFGeneralCategoryPage()
            : base()
        {
            InitializeComponent();
            this.HelpFile = "AF.chm";

            txtName.Validating += new CancelEventHandler(this.txtName_Validating);
            txtName.Commit += new CommitEventHandler(this.txtName_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);

            txtDescription.Validating += new CancelEventHandler(this.txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);
            txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);

            SetUpdateImmediately();
        }


        override protected void Dispose( bool disposing )
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            // Keeps both text boxes' IssueCancelIfEditing in step with the update mode once the
            // base class has finished switching it.
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
        }


        private void txtDescription_CancelEdit(object sender, System.EventArgs e)
        {
            // If the category is not valid, the typed text is left as it is.
            if (AFValid(this.AFCategory))
            {
                txtDescription.Text = this.AFCategory.Description;
            }
        }


        private void txtName_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(this.AFCategory))
            {
                txtName.Text = this.AFCategory.Name;
            }
        }


        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            // Only edits made while the box is in edit mode are handled. Otherwise the commit
            // arguments are left untouched.
            if (!txtName.Editing)
                return;

            // In deferred mode the edit is accepted and only the page is marked dirty. The category
            // is written later by Save.
            if (UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateName())
                e.CommitSuccessful = false;
        }


        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            // A failed write cancels validation, so focus stays in the name box.
            if (!UpdateName())
            {
                e.Cancel = true;
            }
        }


        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!txtDescription.Editing)
                return;

            if (UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateDescription())
                e.CommitSuccessful = false;
        }


        private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!txtDescription.Editing)
                return;

            if (UpdateImmediately == false)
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

        #endregion

        #region AF Methods

        protected bool UpdateName()
        {
            bool bUpdated = false;
            // The captured AFObjectName is what the typed name is compared against.
            string originalName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The several properties we are about to set are shared with other instances of this dialog
                // We want all of these properties to be set atomically and we don't want the other instance updating
                // the properties immediately after setting our first property

                SaveInitializingState(true);

                AFCategory afCategory = this.AFCategory;
                if (AFValid(afCategory) && Changed(originalName, txtName))
                {
                    afCategory.Name = txtName.Text;
                    AFOperations.SetLastOperationToNow();
                }

                // Returns true when nothing changed or the category is not valid. It returns false
                // only when a write threw, after the retry/cancel prompt.
                bUpdated = true;
            }
            catch(Exception ex)
            {
                // The exception is reported here and not rethrown. The caller sees only the false
                // result.
                DisplayRetryCancel(txtName, GetCaption(originalName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bUpdated;
        }


        protected bool UpdateDescription()
        {
            bool bUpdated = false;
            string originalName = AFObjectName;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The several properties we are about to set are shared with other instances of this dialog
                // We want all of these properties to be set atomically and we don't want the other instance updating
                // the properties immediately after setting our first property

                SaveInitializingState(true);

                AFCategory afCategory = this.AFCategory;
                // Unlike the rename, a description change does not call SetLastOperationToNow.
                if (AFValid(afCategory) && Changed(afCategory.Description, txtDescription))
                {
                    afCategory.Description = txtDescription.Text;
                }

                bUpdated = true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel(txtDescription, GetCaption(originalName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bUpdated;
        }


        override public bool Save()
        {
            if (IsDirty)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    // The several properties we are about to set are shared with other instances of this dialog
                    // We want all of these properties to be set atomically and we don't want the other instance updating
                    // the properties immediately after setting our first property

                    SaveInitializingState(true);

                    // Returning false here still runs the finally block and skips base.Save.
                    if (!Validate(true))
                        return false;

                    AFCategory afCategory = this.AFCategory;
                    if (AFValid(afCategory))
                    {
                        // mSetFocusControl always names the field being written. If that
                        // assignment throws, ResetControlFocus in the finally block can point back
                        // at it.
                        mSetFocusControl = txtName;
                        if (Changed(afCategory.Name, txtName))
                        {
                            afCategory.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }
                        mSetFocusControl = txtDescription;
                        if (Changed(afCategory.Description, txtDescription))
                        {
                            afCategory.Description = txtDescription.Text;
                        }

                        mSetFocusControl = null;    // No more control to set focus, it's safe again                                
                    }
                }
                catch (Exception)
                {
                    // Errors go to the hosting dialog. Only the cleanup in finally runs here.
                    throw;          // Let the dialog handle this 
                }
                finally
                {
                    ResetControlFocus();
                    RestoreInitializingState();

                    this.Cursor = Cursors.Default;
                }
            }
            // Reached when the page is not dirty or both writes succeeded.
            return base.Save();
        }
        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override object AFObject
        {
            get { return AFCategory; }
            set
            {
                // Values that are not an AFCategory, including null, are ignored, so the current
                // category stays in place.
                AFCategory afCategory = value as AFCategory;
                if (afCategory != null)
                    this.AFCategory = afCategory;
            }
        }

        #endregion

        #region Abstract AFPropertyPage Methods

        protected override void ClearFields()
        {
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
        }

        protected override void FillInFields()
        {
            // While Initializing is set, a fill is skipped, so a refill raised during an update or
            // another fill cannot nest.
            if (Initializing)
                return;

            try
            {
                SaveInitializingState(true);

                AFCategory afCategory = mAFObject as AFCategory;
                // For anything that is not a category, the fields are blanked. The finally block
                // still applies the read-only state.
                if (afCategory == null)
                {
                    ClearFields();
                    return;
                }

                txtName.Text = afCategory.Name;
                txtDescription.Text = afCategory.Description;
            }

            catch (Exception)
            {
            }
            finally
            {
                // Read-only state is applied even after a failed fill. It combines the page's
                // ReadOnly with IsSecurityReadOnly.
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                RestoreInitializingState();
            }
        }


        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);

            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;
        }

        #endregion

        #region Properties

        /*************************************************************************/
        /// <summary>
        /// AFCategory sets the AF object on this page.
        /// This is equivalent to calling AFObject = afCategory
        /// </summary>
        /*************************************************************************/
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public AFCategory AFCategory
        {
            get { return mAFObject as AFCategory; }
            set
            {
                // Events are detached from the outgoing object before it is replaced. They are
                // attached to the new one only after the fields show it.
                RemoveAllAFEvents();
                // The flag stays raised for the whole swap and fill, and is cleared only at the
                // end.
                IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
                FillInFields();
                AddObjectEvent(mAFObject);
                IgnoreBaseUpdateLoad = false;
            }
        }


        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralCategoryPage));
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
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
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralCategoryPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        private System.ComponentModel.IContainer components;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private Label label2;
        private Label label1;

    }
}
