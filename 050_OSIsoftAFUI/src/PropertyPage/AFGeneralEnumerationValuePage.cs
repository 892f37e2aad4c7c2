using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

#region Helper Classes

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Pairs an index with an enumeration value and sorts by the index alone. Two pairs with the
    /// same index compare equal whatever their values.
    /// </summary>
    class IndexToAFEnumerationValue : IComparable
    {
        protected int mIndex;
        protected AFEnumerationValue mAFEnumerationValue;

        public IndexToAFEnumerationValue(int index, AFEnumerationValue afEnumerationValue)
        {
            mIndex = index;
            mAFEnumerationValue = afEnumerationValue;
        }

        public AFEnumerationValue AFEnumerationValue 
        {
            get {return mAFEnumerationValue;}
        }

        public int CompareTo(object obj)
        {
            IndexToAFEnumerationValue otherIndex = obj as IndexToAFEnumerationValue;
            
            // Any object that is not an IndexToAFEnumerationValue, null included, sorts before
            // this one.
            if(otherIndex == null)
                return 1;

            if(mIndex < otherIndex.mIndex)
                return -1;

            if(mIndex > otherIndex.mIndex)
                return 1;

            return 0;
        }
    }
}
#endregion

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// UI control for the General tab/property page of an AFEnumerationValue.
    /// </summary>
    public class AFGeneralEnumerationValuePage : AFPropertyPage
    {
        private System.ComponentModel.IContainer components;
        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtEnumerationSet;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private AFNumericUpDown numValue;
        private System.Windows.Forms.Label label5;
        private AFEnumDropDown cmbParent;

        /// <summary>
        /// Creates an instance of the AFGeneralEnumerationValuePage
        /// </summary>
        public AFGeneralEnumerationValuePage() : base()
        {
            InitializeComponent();

            this.HelpFile = "AF.chm";
            this.HelpTopic = "GUID-C836D4F5-F6FD-492F-8DCF-AB6154F316AE.html";

            // These reinforce the constraints.
            this.numValue.Minimum = (decimal)Int32.MinValue;
            this.numValue.Maximum = (decimal)Int32.MaxValue;

            //Event handlers
            txtName.Validating      += new System.ComponentModel.CancelEventHandler(this.txtName_Validating);
            txtName.Commit          += new CommitEventHandler(this.txtName_Commit);
            txtName.CancelEdit      += new CancelEditEventHandler(this.txtName_CancelEdit);

            txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.txtDescription_Validating);
            txtDescription.Commit     += new CommitEventHandler(this.txtDescription_Commit);
            txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);

            numValue.Validating       += new System.ComponentModel.CancelEventHandler(this.numValue_Validating);
            numValue.Commit           += new CommitEventHandler(this.numValue_Commit);
            numValue.CancelEdit       += new CancelEditEventHandler(this.numValue_CancelEdit);

            cmbParent.SelectedIndexChanged  += new EventHandler(this.cmbParent_SelectedIndexChanged);

            this.SetUpdateImmediately();
        }

        /// <summary>
        /// To be called after UpdateImmediately is set.  Leave in for compatibility with previously
        /// supped classes.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            // A text box only issues a cancel when left mid-edit if changes are applied
            // immediately. In deferred mode the pending text is kept for Save.
            this.txtName.IssueCancelIfEditing = this.UpdateImmediately;
            this.txtDescription.IssueCancelIfEditing = this.UpdateImmediately;
        }
        //************************************************************
        private void txtDescription_CancelEdit(object sender, EventArgs e)
        {
            // Cancelling an edit restores the text from the object, but only while a valid object
            // is loaded.
            if( AFBaseUserControl.AFValid(this.AFEnumerationValue) )
            {
                this.txtDescription.Text = this.AFEnumerationValue.Description;
            }
        }
        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            if(AFBaseUserControl.AFValid(this.AFEnumerationValue))
            {
                this.txtName.Text = this.AFEnumerationValue.ShortName;
            }
        }
        void numValue_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                if(AFBaseUserControl.AFValid(this.AFEnumerationValue))
                {
                    this.numValue.Value = Convert.ToDecimal(this.AFEnumerationValue.Value);
                }
            }
            catch(Exception)
            {}
        }
        void numValue_Commit(object sender, CommitEventArgs e)
        {
            // Without an edit in progress there is nothing to commit. Moving focus over an
            // untouched control must not write to the object.
            if( (!this.numValue.Editing) )
                return;

            // Don't commit the change in value to the AFEnumerationValue object until
            // the user has completed the process of changing the value.  It is possible
            // the value has been changed to an existing value.  In that case we want
            // to leave the dialog open, so the user can change the value to
            // an available value. (See defect #WI 57907)
            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if(this.UpdateValue() == false)
            {
                e.CommitSuccessful = false;
            }
        }
        void numValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if( (!this.numValue.Editing) )
                return;

            // Don't commit the change in value to the AFEnumerationValue object until
            // the user has completed the process of changing the value.  It is possible
            // the value has been changed to an existing value.  In that case we want
            // to leave the dialog open, so the user can change the value to
            // an available value. (See defect #WI 57907)
            if(!this.UpdateImmediately)
            {
                // Force the page can be saved.
                this.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if(this.UpdateValue() == false)
            {
                e.Cancel = true;
            }
        }
        private void cmbParent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made while the page is being filled are ignored.
            if(this.Initializing)
                return;

            // The combo has no edit state. In immediate mode every other selection change is
            // written at once; otherwise the page is only marked dirty.
            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
            }
            else
            {
                UpdateParent();
            }
        }
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if(!this.txtName.Editing)
                return;

            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if(this.UpdateName() == false)
            {
                e.CommitSuccessful = false;
            }
        }
        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!this.txtName.Editing)
                return;

            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if(this.UpdateName() == false)
            {
                e.Cancel = true;
            }
        }
        //------------------------------------------------------------------------
        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if(!this.txtDescription.Editing)
                return;

            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.CommitSuccessful = true;
            }
            else if(this.UpdateDescription() == false)
            {
                e.CommitSuccessful = false;
            }
        }
        private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!this.txtDescription.Editing)
                return;

            if(!this.UpdateImmediately)
            {
                this.PageDirtyFlag = true;
                e.Cancel = false;
            }
            else if(this.UpdateDescription() == false)
            {
                e.Cancel = true;
            }
        }

        //************************************************************
        // The thrown exceptions will be to the vent handler routines
        // that invoked us from the process messages event queue.
        // Therefore we need to catch all of the exceptions that we
        // can handle and not rethrow them.

        protected bool UpdateParent()
        {
            bool updateOK = false;

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // While Initializing is set, FillInFields returns at once. A refill caused by
                // changing the object therefore cannot overwrite the controls mid-update. The
                // finally block restores the prior state even when the update throws.
                SaveInitializingState(true);

                AFEnumerationValue afEnumerationValue = this.AFEnumerationValue;

                if(AFBaseUserControl.AFValid(afEnumerationValue))
                {
                    AFEnumerationValue parentAFEnumerationValue = this.cmbParent.AFSelection as AFEnumerationValue;
                    // Assign and record the operation only when the selection differs, so
                    // selecting the current parent again does nothing.
                    if (afEnumerationValue.Parent != parentAFEnumerationValue)
                    {
                        afEnumerationValue.Parent = parentAFEnumerationValue;
                        AFOperations.SetLastOperationToNow();
                    }

                }
                updateOK = true;
            }
            catch(Exception ex)
            {
                this.DisplayRetryCancel(txtName, GetCaption(AFObjectName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            return updateOK;
        }
        protected bool UpdateName()
        {
            bool updateOK = false;

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                SaveInitializingState(true);
                AFEnumerationValue afEnumerationValue = this.AFEnumerationValue;

                // Only ShortName is written here, so the parent is left as it is. Save instead
                // rewrites the full Name.
                if(AFBaseUserControl.AFValid(afEnumerationValue) &&
                    !String.Equals(afEnumerationValue.ShortName, this.txtName.Text, StringComparison.CurrentCulture))
                {
                    afEnumerationValue.ShortName = this.txtName.Text;
                    AFOperations.SetLastOperationToNow();
                }
                updateOK = true;
            }
            catch(Exception ex)
            {
                this.DisplayRetryCancel(txtName, GetCaption(this.AFObjectName), ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            return updateOK;
        }
        //************************************************************
        protected bool UpdateDescription()
        {
            bool updateOK = false;
            // The name is read before the update, so an error caption shows the name as it was
            // when the edit began.
            String objectName = this.AFObjectName;

            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                SaveInitializingState(true);

                AFEnumerationValue afEnumerationValue = this.AFEnumerationValue;

                if(AFBaseUserControl.AFValid(afEnumerationValue))
                {
                    if(Changed(afEnumerationValue.Description, this.txtDescription))
                    {
                        afEnumerationValue.Description = this.txtDescription.Text;
                    }
                }
                updateOK = true;
            }
            catch(Exception ex)
            {
                this.DisplayRetryCancel(txtDescription, 
                                        GetCaption(objectName),
                                        ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            return updateOK;
        }
        protected bool UpdateValue()
        {
            bool updateOK = false;
            // The name is read before the update, so an error caption shows the name as it was
            // when the edit began.
            String objectName = this.AFObjectName;
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                SaveInitializingState(true);

                AFEnumerationValue afEnumerationValue = this.AFEnumerationValue;

                if(AFBaseUserControl.AFValid(afEnumerationValue))
                {
                    // Change the Value without changing the Name.  We do this by changing
                    // the object's value first.  This should throw an exception if the
                    // new value is already in use.
                    Int32 val = Convert.ToInt32(this.numValue.Value);
                    // Assign only when the number differs. An unchanged value then never reaches
                    // the setter, which may reject a value already in use.
                    if(afEnumerationValue.Value != val)
                    {
                        afEnumerationValue.Value = val;
                    }
                }
                updateOK = true;
            }
            catch(Exception ex)
            {
                this.DisplayRetryCancel(numValue, 
                                        GetCaption(objectName),
                                        ex);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }

            return updateOK;
        }
        //------------------------------------------------------------------------
        public override bool Save()
        {
            if(this.IsDirty)
            {
                try
                {
                    SaveInitializingState(true);

                    // Validate all changes
                    if(!this.Validate(true))
                    {
                        return false;
                    }

                    AFEnumerationValue afEnumerationValue = this.AFEnumerationValue;

                    if(AFBaseUserControl.AFValid(afEnumerationValue))
                    {
                        //Note, the Name property is checked for changes in addition 
                        //to the Parent property as this.txtName.Text is the ShortName.
                        this.mSetFocusControl = txtName;
                        AFEnumerationValue parentAFEnumerationValue = this.cmbParent.AFSelection as AFEnumerationValue;
                        // A change to either the parent or the short name needs a rename, because
                        // the full Name is built from both. The comparison is culture-sensitive,
                        // so a case-only change counts as a change.
                        if (afEnumerationValue.Parent != parentAFEnumerationValue ||
                            !String.Equals(afEnumerationValue.ShortName, this.txtName.Text, StringComparison.CurrentCulture))
                        {
                            // Parent and short name are both carried in the full Name, so one
                            // assignment changes both. For example, a parent named "Running" and
                            // the text "Fast" give "Running|Fast". With no parent, the text alone
                            // becomes the name.
                            afEnumerationValue.Name = parentAFEnumerationValue != null
                                ? String.Format("{0}{1}{2}", parentAFEnumerationValue.Name, '|', this.txtName.Text)
                                : this.txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }
                        

                        this.mSetFocusControl = txtDescription;
                        if(Changed(afEnumerationValue.Description, this.txtDescription))
                        {
                            afEnumerationValue.Description = this.txtDescription.Text;
                        }

                        // Always allow the value to change last in case it fails.
                        this.mSetFocusControl = this.numValue;
                        // Change the Value without changing the Name.  We do this by changing
                        // the object's value first.  This should throw an exception if the
                        // new value is already in use.
                        Int32 val = Convert.ToInt32(this.numValue.Value);
                        if(afEnumerationValue.Value != val)
                        {
                            afEnumerationValue.Value = val;
                        }
                        this.mSetFocusControl = null;
                    }
                }
                catch(Exception)
                {
                    throw;
                }
                finally
                {
                    ResetControlFocus();
                    this.RestoreInitializingState();
                }
            }
            // The base save always runs, whether or not this page had changes.
            return base.Save();
        }

        //------------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the AFEnumerationValue associated with this user control. 
        /// Values that are not AFEnumerationValue objects are ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get { return this.AFEnumerationValue; }
            set 
            { 
                // Only an AFEnumerationValue is accepted here. A null value or any other type
                // leaves the current object loaded. Use the typed property to clear the page.
                AFEnumerationValue afEV = value as AFEnumerationValue;
                if(afEV != null)
                    this.AFEnumerationValue = afEV;
            }
        }

        /// <summary>
        /// Sets all fields to the read-only state.  The fields are 
        /// 'grayed out' and changes made cannot be saved while this 
        /// method has been applied to all the contained fields. 
        /// </summary>
        [DefaultValue(false), Bindable(true), Browsable(true), Description("Gets or sets the read-only flag."), Category("AF")]
        public override bool ReadOnly
        {
            get { return base.ReadOnly; }
            set 
            {
                // The parent combo is not set here. FillInFields controls its read-only state
                // separately.
                base.ReadOnly = value;

                this.numValue.ReadOnly = base.ReadOnly;
                this.txtName.ReadOnly = base.ReadOnly;
                this.txtDescription.ReadOnly = base.ReadOnly;
            }
        }
        //************************************************************
        #region Protected Methods

        /// <summary>
        /// Clears the text of all the text boxes on the UI
        /// </summary>
        protected override void ClearFields()
        {
            // The parent combo and the number are left as they are; only the text fields are
            // cleared.
            this.txtName.Text = string.Empty;
            this.txtDescription.Text = string.Empty;
            this.txtEnumerationSet.Text = string.Empty;
        }

        protected override void FillInFields()
        {
            if(this.Initializing)
                return;

            try
            {
                // This is set only after the early return, so nested FillInFields calls made while
                // the controls are being filled are skipped.
                SaveInitializingState(true);

                AFEnumerationValue enumerationValue = mAFObject as AFEnumerationValue;

                if(enumerationValue == null)
                {
                    ClearFields();
                }
                else
                {
                    // Configure the combo before loading it. A null choice lets the entry have no
                    // parent, and the entry itself is left out so it cannot become its own parent.
                    // The selection is set only after the items are loaded.
                    this.cmbParent.IncludeNull = true;
                    this.cmbParent.EnumerationValueExcluded = enumerationValue;
                    this.cmbParent.InitializeObject(enumerationValue.EnumerationSet);
                    this.cmbParent.AFSelection = enumerationValue.Parent;

                    this.txtName.Text = enumerationValue.ShortName;
                    this.txtDescription.Text = enumerationValue.Description;
                    this.txtEnumerationSet.Text = enumerationValue.EnumerationSet.Name;
                    this.numValue.Value = Convert.ToDecimal(enumerationValue.Value);

                    // The parent cannot be changed while a filter is applied to the page.
                    this.cmbParent.ReadOnly = (this.AFFilter != null);
                }
            }
            catch(Exception)
            {
            }
            finally
            {
                // This is in the finally block so the read-only state is applied even if filling
                // the fields threw.
                ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);
                RestoreInitializingState();
            }
        }

        #endregion Protected Methods

        //************************************************************
        #region Public Properties

        /// <summary>
        /// Gets or sets the <see cref="AFEnumerationValue"/> object associated with the user control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFEnumerationValue AFEnumerationValue
        {
            get { return mAFObject as AFEnumerationValue; }
            set
            {
                // Detach from the previous object first, so its change events no longer reach this
                // page.
                this.RemoveAllAFEvents();

                this.IgnoreBaseUpdateLoad = true;

                // The base setter runs with IgnoreBaseUpdateLoad set, and FillInFields loads the
                // controls itself. The flag is cleared once the set has been subscribed.
                base.AFObject = value;
                FillInFields();

                AFEnumerationValue enumerationValue = mAFObject as AFEnumerationValue;

                if(enumerationValue != null)
                {
                    // We need to cover the situation that the Values collection is changed.
                    // In that case we need to reinitialize the Value chooser to pick
                    // up the new list of Values.
                    AddObjectEvent(enumerationValue.EnumerationSet);
                }

                this.IgnoreBaseUpdateLoad = false;
            }
        }

        #endregion Public Properties

        //************************************************************
        #region Protected Event Handlers

        /// <summary>
        /// Accepts the event from the poll thread and determines whether it must
        /// invoke all of the controls.
        /// </summary>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            try
            {
                // Ignore events when this has been disposed of.
                if(this.IsDisposed)
                    return;

                // Handle the base class events first.
                base.object_Changed(sender, e);

                // A name, description or security change could have happened from any source.
                if(e.Action == AFChangeAction.Change
                    || e.Action == AFChangeAction.Description
                    || e.Action == AFChangeAction.Security)
                {
                    ReintializeAllInvoke();
                }
            }
            catch(Exception)
            {
            }
        }

        #endregion Protected Event Handlers



        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (this.components != null) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralEnumerationValuePage));
            this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtEnumerationSet = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numValue = new OSIsoft.AF.UI.AFNumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbParent = new OSIsoft.AF.UI.AFEnumDropDown();
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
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
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // txtEnumerationSet
            // 
            resources.ApplyResources(this.txtEnumerationSet, "txtEnumerationSet");
            this.txtEnumerationSet.Name = "txtEnumerationSet";
            this.txtEnumerationSet.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Name = "label4";
            // 
            // numValue
            // 
            resources.ApplyResources(this.numValue, "numValue");
            this.numValue.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.numValue.Name = "numValue";
            this.numValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // cmbParent
            // 
            resources.ApplyResources(this.cmbParent, "cmbParent");
            this.cmbParent.FormattingEnabled = true;
            this.cmbParent.Name = "cmbParent";
            // 
            // AFGeneralEnumerationValuePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbParent);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numValue);
            this.Controls.Add(this.txtEnumerationSet);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralEnumerationValuePage";
            ((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
