using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI.PropertyPage
{
    public class AFGeneralUOMGroupPage: AFPropertyPage
    {
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private AFTextBoxCtrl txtDescription;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        #endregion

		/// <summary>
		/// Constructor to create the property page, set up controls and events.
		/// </summary>
        public AFGeneralUOMGroupPage()
        {
            InitializeComponent();
            HelpFile = "AF.chm";
            HelpTopic = "GUID-88C42490-B2F7-454B-BA03-A51159BE63A8.html";

            //Assign events that can't be designed into the code
            txtName.Validating += new System.ComponentModel.CancelEventHandler(txtName_Validating);
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtDescription.Validating += new System.ComponentModel.CancelEventHandler(txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);
            txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

            SetUpdateImmediately();
        }

        /// <summary>
        /// Update control for PostUpdateImmediatelyComplete.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
        }

		/// <summary>
		/// When the text box editing on description is cancelled, need to revert text to
		/// actual description field.
		/// </summary>
		private void txtDescription_CancelEdit(object sender, System.EventArgs e)
		{
			if (AFBaseUserControl.AFValid(this.UOMGroup))
			{
				txtDescription.Text = this.UOMGroup.Description;
			}
		}

		/// <summary>
		/// When the text box editing on name is cancelled, need to revert text to
		/// actual name field.
		/// </summary>
		private void txtName_CancelEdit(object sender, System.EventArgs e)
		{
			if (AFBaseUserControl.AFValid(this.UOMGroup))
			{
				txtName.Text = this.UOMGroup.Name;
			}
		}

        /// <summary>
        /// When the name has changed, change the display and the Name in the 
        /// object, if needed.
        /// </summary>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (txtName.Editing == false)
            {
                return;
            }

            if (this.UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (UpdateName() == false)
            {
                e.CommitSuccessful = false;
                return;
            }
        }

        /// <summary>
        /// When the name is validating, check to see if it is valid. If it isn't, revert to
        /// the old.
        /// </summary>
        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (txtName.Editing == false)
            {
                return;
            }

            if (this.UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (UpdateName() == false)
            {
				e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// When the description has changed, change the display and the 
        /// description in the object, if needed.
        /// </summary>
        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (txtDescription.Editing == false)
            {
                return;
            }

            if (this.UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (UpdateDescription() == false)
            {
                e.CommitSuccessful = false;
                return;
            }
        }

        /// <summary>
        /// When the description is validating, check to see if it is valid. If it isn't, revert to the old.
        /// </summary>
        private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (txtDescription.Editing == false)
            {
                return;
            }

            if (this.UpdateImmediately == false)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (UpdateDescription() == false)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Called to update the AFUOMGroup object name.
        /// </summary>
        protected bool UpdateName()
        {
            bool bRetVal = false;
            string originalValue = this.AFObjectName;
            
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                OSIsoft.AF.UnitsOfMeasure.UOMGroup realObject = this.UOMGroup;
                if (AFBaseUserControl.AFValid(realObject))
                {
                    if (Changed(originalValue, txtName))
                    {
                        realObject.Name = txtName.Text;
                        AFOperations.SetLastOperationToNow();
                    }
                }
                bRetVal = true;
            }
            catch (Exception ex)
            {
                DisplayRetryCancel((Control)txtName, GetCaption(originalValue), ex);
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
            return bRetVal;
        }
        
        /// <summary>
        /// Called to update the AFUOMGroup object description.
        /// </summary>
        protected bool UpdateDescription()
        {
            bool bRetVal = false;
			string originalValue = this.AFObjectName;

			try
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				OSIsoft.AF.UnitsOfMeasure.UOMGroup realObject = this.UOMGroup;
				if (AFBaseUserControl.AFValid(realObject))
				{
					if (Changed(realObject.Description, txtDescription))
					{
						realObject.Description = txtDescription.Text;
					}
				}
				bRetVal = true;
			}
			catch (Exception ex)
			{
                DisplayRetryCancel((Control)txtDescription, GetCaption(originalValue), ex);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
            return bRetVal;
		}

		/// <summary>
		/// When being called to save the data on this page, save the name and description.
		/// </summary>
		public override bool Save()
		{
			if (IsDirty)
			{
				try
				{
					SaveInitializingState(true);
					if (!Validate(true))
                    {
						return false;
                    }

					OSIsoft.AF.UnitsOfMeasure.UOMGroup uomGroup = this.UOMGroup;
					if (AFBaseUserControl.AFValid(uomGroup))
					{
						mSetFocusControl = txtName;
						if (Changed(uomGroup.Name, txtName))
						{
							uomGroup.Name = txtName.Text;
							AFOperations.SetLastOperationToNow();
						}

						mSetFocusControl = txtDescription;
						if (Changed(uomGroup.Description, txtDescription))
						{
							uomGroup.Description = txtDescription.Text;
						}

						mSetFocusControl = null;
					}
				}
				catch
				{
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

        /// <summary>
        /// Gets and sets the base class AFObject. This will update the UOMGroup object.
        /// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		 System.ComponentModel.Bindable(false),
		 System.ComponentModel.Browsable(false)]
		public override object AFObject
		{
            get
            {
                return UOMGroup;
            }
            set
            {
                OSIsoft.AF.UnitsOfMeasure.UOMGroup uomGroup = value as OSIsoft.AF.UnitsOfMeasure.UOMGroup;
                if (AFBaseUserControl.AFValid(uomGroup))
                {
                    this.UOMGroup = uomGroup;
                }
            }
        }

		/// <summary>
		/// When ReadOnly has been changed, change the read-only state of all controls.
		/// </summary>
		[System.ComponentModel.DefaultValue(false),
		 System.ComponentModel.Bindable(true),
		 System.ComponentModel.Browsable(true),
         System.ComponentModel.Description("Gets or sets the read-only flag."),
         System.ComponentModel.Category("AF")]
		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
                // we only want to treat the object level r/o status here
				this.txtName.ReadOnly = base.ReadOnly;
				this.txtDescription.ReadOnly = base.ReadOnly;
			}
		}

        /// <summary>
        /// Clear the data on the UOM group ui.
        /// </summary>
        protected override void ClearFields()
        {
            // Clear text
            txtName.Text = String.Empty;
            txtDescription.Text = String.Empty;
        }

		/// <summary>
        /// Main routine for filling in the UI.
		/// </summary>
		protected override void FillInFields()
		{
			// If we are initializing already, there will be a second call. Ignore it, use these in progress. Will be reset.
			if (this.Initializing == true)
            {
				return;
            }
			try
			{
				SaveInitializingState(true);
				OSIsoft.AF.UnitsOfMeasure.UOMGroup uomGroup = this.AFObject as OSIsoft.AF.UnitsOfMeasure.UOMGroup;
				ClearFields();
				if (uomGroup == null)
                {
                    return;
                }
				txtName.Text = uomGroup.Name;		// Setup the name
				txtDescription.Text = uomGroup.Description; // Setup the description text box.
			}
			catch (System.Exception) 
			{
                // shut down the exception, no need to keep trying.
			}
			finally
			{
				ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Gets and sets the underlying AFObject using UOMGroup. Subscribe to the database events.
        /// Layer functions on this..
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		 System.ComponentModel.Bindable(false),
		 System.ComponentModel.Browsable(false)]
		public OSIsoft.AF.UnitsOfMeasure.UOMGroup UOMGroup
		{
			get 
			{
                return this.mAFObject as OSIsoft.AF.UnitsOfMeasure.UOMGroup;
			}
			set
			{
				RemoveAllAFEvents();
				IgnoreBaseUpdateLoad = true;
			 	base.AFObject = value;
				FillInFields();
                OSIsoft.AF.UnitsOfMeasure.UOMGroup uomGroup = this.mAFObject as OSIsoft.AF.UnitsOfMeasure.UOMGroup;
                if (uomGroup != null)
				{
					AddObjectEvent(uomGroup.Database);		// Add database events, if needed
				}
				IgnoreBaseUpdateLoad = false;
			}
		}

		/// <summary>
		/// Track changes to the object, check if we have a delete and if so, reset everything 
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">Arguments</param>
		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
				if (IsDisposed)
                {
                    return;
                }
                base.object_Changed(sender, e);

				if (e.Action == AFChangeAction.Delete ||
                    e.Action == AFChangeAction.Invalid || 
                    e.Action == AFChangeAction.Renamed)
				{
					ReintializeAllInvoke();
				}
			}
			catch (System.Exception)
			{
			}
		}
		
        #region Disposing Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralUOMGroupPage));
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
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AFGeneralUOMGroupPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
