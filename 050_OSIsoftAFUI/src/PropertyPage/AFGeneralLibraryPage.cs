/*
 * Shows a PI AF library's name, description and owning PI System name on a Windows Forms property
 * page, and writes edits to the name and description back to the library. Assigning the AFLibrary
 * or AFObject property detaches events from the old object, stores the new one, fills the boxes
 * and attaches events to it. The Validating and Commit handlers of txtName and txtDescription
 * choose between two modes. With UpdateImmediately on, they write at once through UpdateName or
 * UpdateDescription. Otherwise they only set PageDirtyFlag, and Save later writes both values
 * together.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// PI AF Library property page.
    /// </summary>
    public class AFGeneralLibraryPage : AFPropertyPage
    {
        #region Control Methods

        /// <summary>
        /// Handlers are attached after InitializeComponent because the text boxes exist only once
        /// it has run.
        /// </summary>
        public AFGeneralLibraryPage()
            : base()
        {
            InitializeComponent();
            this.HelpFile = "AF.chm";
            this.HelpTopic = @"GUID-485DD363-5CD3-4AD0-A06C-4F221CB42F2E.html";

            btnPISystem.ImageList = OSIsoft.AF.UI.AFImageList.ImageListSmallButton;
            btnPISystem.ImageIndex = 5;

            txtName.Validating += new CancelEventHandler(this.txtName_Validating);
            txtName.Commit += new CommitEventHandler(this.txtName_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);

            txtDescription.Validating += new CancelEventHandler(this.txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);
            txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);

            SetUpdateImmediately();
        }


        /// <summary>
        /// The button's image list comes from AFImageList rather than from this page's components,
        /// so the button's reference to it is cleared instead of disposing it.
        /// </summary>
        override protected void Dispose( bool disposing )
        {
            if(disposing)
            {
                if (btnPISystem != null)
                {
                    btnPISystem.ImageList = null;
                }
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        /// <summary>
        /// Ties each box's IssueCancelIfEditing to the current UpdateImmediately setting, so both
        /// boxes follow the mode the base page has just applied.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
        }


        /// <summary>
        /// Puts back the library's stored description; with no valid library the box keeps whatever
        /// text was typed.
        /// </summary>
        private void txtDescription_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(this.AFLibrary))
            {
                txtDescription.Text = this.AFLibrary.Description;
            }
        }


        /// <summary>
        /// Puts back the library's stored name; with no valid library the box keeps the typed text.
        /// </summary>
        private void txtName_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(this.AFLibrary))
            {
                txtName.Text = this.AFLibrary.Name;
            }
        }


        /// <summary>
        /// Does nothing unless the box is being edited. In deferred mode the commit is reported as
        /// successful without writing anything, and the page is only marked dirty for Save. In
        /// immediate mode a failed write makes the commit unsuccessful; a successful write leaves e
        /// as it arrived.
        /// </summary>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateName())
                e.CommitSuccessful = false;
        }


        /// <summary>
        /// Same decision as txtName_Commit, but through the Validating event: setting e.Cancel to
        /// true when UpdateName fails keeps focus in the name box until the user retries or
        /// cancels.
        /// </summary>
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

            if (!UpdateName())
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Same pattern as txtName_Commit, applied to the description and UpdateDescription.
        /// </summary>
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


        /// <summary>
        /// Same pattern as txtName_Validating; a failed UpdateDescription cancels validation and
        /// keeps focus in the description box.
        /// </summary>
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

        /// <summary>
        /// Returns true whenever no exception is thrown, including when the library is not valid or
        /// the name is unchanged. Returns false only after an exception, once DisplayRetryCancel
        /// has been shown. The comparison is made against AFObjectName, captured before any write.
        /// The same value supplies the error caption, so the dialog shows the name as it was before
        /// the edit.
        /// </summary>
        protected bool UpdateName()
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

                AFLibrary afLibrary = this.AFLibrary;
                if (AFValid(afLibrary) && Changed(originalName, txtName))
                {
                    afLibrary.Name = txtName.Text;
                    // Only a name change records the last-operation time; UpdateDescription and
                    // the description branch in Save do not call this.
                    AFOperations.SetLastOperationToNow();
                }

                bUpdated = true;
            }
            catch(Exception ex)
            {
                DisplayRetryCancel(txtName, GetCaption(originalName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bUpdated;
        }


        /// <summary>
        /// Follows UpdateName, except that it compares against the library's current Description
        /// and does not touch the last-operation time. The caption still uses the object name, not
        /// the description.
        /// </summary>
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

                AFLibrary afLibrary = this.AFLibrary;
                if (AFValid(afLibrary) && Changed(afLibrary.Description, txtDescription))
                {
                    afLibrary.Description = txtDescription.Text;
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


        /// <summary>
        /// Writes pending edits only when the page is dirty. A failed Validate(true) returns false
        /// before any write, and the finally block still restores the focus, initializing state and
        /// cursor. Any exception from a setter is rethrown to the caller. When nothing failed, the
        /// call always ends in base.Save.
        /// </summary>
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

                    if (!Validate(true))
                        return false;

                    AFLibrary afLibrary = this.AFLibrary;
                    if (AFValid(afLibrary))
                    {
                        // mSetFocusControl names the box whose value is about to be written, so if
                        // that setter throws, ResetControlFocus in finally still sees which box
                        // failed.
                        mSetFocusControl = txtName;
                        if (Changed(afLibrary.Name, txtName))
                        {
                            afLibrary.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }
                        mSetFocusControl = txtDescription;
                        if (Changed(afLibrary.Description, txtDescription))
                        {
                            afLibrary.Description = txtDescription.Text;
                        }

                        mSetFocusControl = null;    // No more control to set focus, it's safe again                                
                    }
                }
                catch (Exception)
                {
                    throw;          // Let the dialog handle this 
                }
                finally
                {
                    ResetControlFocus();
                    RestoreInitializingState();

                    this.Cursor = Cursors.Default;
                }
            }
            return base.Save();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter ignores any value that is not an AFLibrary, including null, so the page keeps
        /// its current library. Clearing the page has to go through the AFLibrary property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override object AFObject
        {
            get { return AFLibrary; }
            set
            {
                AFLibrary afLibrary = value as AFLibrary;
                if (afLibrary != null)
                    this.AFLibrary = afLibrary;
            }
        }

        #endregion

        #region Abstract AFPropertyPage Methods

        protected override void ClearFields()
        {
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            txtPISystem.Text = string.Empty;
        }

        /// <summary>
        /// Returns at once while Initializing is set. Otherwise it copies the library's name,
        /// description and PI System name into the boxes, or clears them when the stored object is
        /// not an AFLibrary. Exceptions are swallowed, so fields set before a failure keep their
        /// new text.
        /// </summary>
        protected override void FillInFields()
        {
            if (Initializing)
                return;

            try
            {
                SaveInitializingState(true);

                AFLibrary afLibrary = mAFObject as AFLibrary;
                if (afLibrary == null)
                {
                    ClearFields();
                    return;
                }

                txtName.Text = afLibrary.Name;
                txtDescription.Text = afLibrary.Description;
                txtPISystem.Text = afLibrary.PISystem.Name;
            }

            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path past the Initializing check, including the clearing return
                // and a swallowed exception. The boxes lock when either the page is read-only or
                // security makes it read-only.
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                RestoreInitializingState();
            }
        }


        /// <summary>
        /// Only the name and description boxes are toggled; txtPISystem is set read-only once in
        /// InitializeComponent.
        /// </summary>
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
        /// AFLibrary sets the AF object on this page.
        /// This is equivalent to calling AFObject = afLibrary
        /// </summary>
        /*************************************************************************/
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public AFLibrary AFLibrary
        {
            // Returns null when the stored object is absent or is not an AFLibrary.
            get { return mAFObject as AFLibrary; }
            // The order matters: events are removed from the old object first, and
            // IgnoreBaseUpdateLoad stays true while the base stores the value and FillInFields
            // runs. Events are then attached to the newly stored object. Null is accepted here,
            // and FillInFields then clears the boxes.
            set
            {
                RemoveAllAFEvents();
                IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
                FillInFields();
                AddObjectEvent(mAFObject);
                IgnoreBaseUpdateLoad = false;
            }
        }


        #endregion

        #region Events


        /// <summary>
        /// Opens the property view for the library's owning PI System using this page's context,
        /// path and filter. Nothing happens when there is no library or it has no PI System, and
        /// any error goes to DisplayErrorMessage.
        /// </summary>
        private void btnPISystem_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (this.AFLibrary != null)
                {
                    if (this.AFLibrary.PISystem != null)
                    {
                        AFOperations.ShowProperties(this, this.AFLibrary.PISystem, this.AFContext, this.AFPath, this.AFFilter);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = Cursors.Default;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralLibraryPage));
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPISystem = new System.Windows.Forms.TextBox();
            this.btnPISystem = new System.Windows.Forms.Button();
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
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtPISystem
            // 
            resources.ApplyResources(this.txtPISystem, "txtPISystem");
            this.txtPISystem.Name = "txtPISystem";
            this.txtPISystem.ReadOnly = true;
            // 
            // btnPISystem
            // 
            resources.ApplyResources(this.btnPISystem, "btnPISystem");
            this.btnPISystem.Name = "btnPISystem";
            this.btnPISystem.Click += new System.EventHandler(this.btnPISystem_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnPISystem);
            this.Controls.Add(this.txtPISystem);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralLibraryPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        /// <summary>
        /// Disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private Label label2;
        private Label label1;
        private Label label3;
        /// <summary>
        /// Display-only; it holds the owning PI System's name, filled by FillInFields.
        /// </summary>
        private TextBox txtPISystem;
        private Button btnPISystem;

    }
}
