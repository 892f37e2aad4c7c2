using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Represents the General Case PropertyPage User Control.
    /// </summary>
    public class AFGeneralCasePage : AFPropertyPage
    {
        #region Fields
        protected bool mIgnoreDefaultErrors;
        protected System.Windows.Forms.Control mFocusControl;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelStartTime;
        private AFDateTimePickerCtrl txtStartTime;
        private System.Windows.Forms.Label labelEndTime;
        private AFDateTimePickerCtrl txtEndTime;
        private AFTextBoxCtrl txtDescription;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelPrevCase;
        private AFButton ButtonChangePrevCase;
        private System.Windows.Forms.TextBox txtPrevCase;
        private AFTextButtonCtrl valueTemplate;
        private AFCategoriesCtrl afCategories;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelCategories;
        private System.Windows.Forms.Label labelName;
        private AFTextBoxCtrl txtName;
        private System.Windows.Forms.LinkLabel linkExtendedProperties;
        private System.Windows.Forms.LinkLabel linkAnnotations;
        private System.Windows.Forms.LinkLabel linkSecurity;
        protected bool mbNameEditable = true;
        protected bool mbDescriptionEditable = true;
        protected bool mbPrevCaseEditable = true;
        protected bool mbTemplateEditable = true;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the AFGeneralCasePage class.
        /// </summary> 
        public AFGeneralCasePage()
        {
            InitializeComponent();

            this.Resize += new EventHandler(AFGeneralCasePage_Resize);

            valueTemplate.ImageList = AFImageList.ImageListSmallButton;
            valueTemplate.ImageIndex = (int)AFImageList.SmallButtonIndex.Browse;

            msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

            //name control
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtName.Validating += new System.ComponentModel.CancelEventHandler(txtName_Validating);
            txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);

            //description control
            txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);
            txtDescription.Validating += new System.ComponentModel.CancelEventHandler(this.txtDescription_Validating);
            txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);

            //start time control
            txtStartTime.Commit += new CommitEventHandler(this.txtStartTime_Commit);
            txtStartTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtStartTime_Validating);
            txtStartTime.CancelEdit += new CancelEditEventHandler(this.txtStartTime_CancelEdit);

            //end time control
            txtEndTime.Commit += new CommitEventHandler(this.txtEndTime_Commit);
            txtEndTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtEndTime_Validating);
            txtEndTime.CancelEdit += new CancelEditEventHandler(this.txtEndTime_CancelEdit);
            //we set the default to either AFTime.MinValue or AFTime.MaxValue when the user has not specified a time
            //so that when the user spccifies a new start/end time we can translate the new time into a Timespan (by subtracting the default time from the new time)
            //and store the TimeSpan in the data store.  Therefore, when updating the UI or when reloading the data store we can translate the Tmespan
            //into the orginal time by adding the default time to the TimeSpan.  We cannot use DateTime.MinTime/DateTime.MaxTime as the default
            //because subtracting DateTime.MinTime from DateTime.MinTime or subtraction DateTime.MaxTime from DateTime.MaxTime
            //will fail with an overflow exception
            //we must make sure that the user does/cannot set the start time to DateTime.MaxTime and the end time to DateTime.MinTime
            //since we will use these times as default
            txtStartTime.DefaultDateTime = AFTime.MinValue.LocalTime;
            txtEndTime.DefaultDateTime = AFTime.MaxValue.UtcTime;

            //categories control
            afCategories.Commit += new CommitEventHandler(this.afCategories_Commit);
            afCategories.Validating += new System.ComponentModel.CancelEventHandler(this.afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(this.afCategories_CancelEdit);
            afCategories.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(this.afCategories_DialogButtonPressing);
            afCategories.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(this.afCategories_DialogButtonPressed);

            // Marks the categories control as listing case categories.
            afCategories.CategoryIdentity = AFIdentity.Case;
            //this will tell the control to cancel its edit if it is currently
            //editing and the user is changing selection
            afCategories.IssueCancelIfEditing = true;
            
            //initialize the change case control
            this.ButtonChangePrevCase.Click += new System.EventHandler(this.changePrevCaseBtn_Click);

            // Registers the name box with the base class, which uses UpdateNameTextBox to put it
            // back in its unedited state.
            SetUpdateImmediately();
            SetNameTextBox(txtName);
        }
        #endregion

        #region Methods
        #region PostUpdateImmediatelyComplete

        /// <summary>
        /// Called after the base class finished setting up the IssueCancelIfEditing
        /// properties for all the controls.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            //if we are writing changes imediately or updating immediately than
            //the user interface should cancel edit immediately whenever the
            //user clicks on another control that does not support the editing control
            //otherwise the control should wait until the data is actually committed
            txtName.IssueCancelIfEditing = this.WriteChangesImmediately || this.UpdateImmediately;
            txtDescription.IssueCancelIfEditing = this.WriteChangesImmediately || this.UpdateImmediately;
        }
        #endregion
        /// <summary>
        /// Used to check if the control is readonly.
        /// </summary>
        protected bool CategoriesReadOnly
        {
            get
            {
                // If the server supports element categories, only the page's read-only state
                // matters. Otherwise categories can be changed only when the case's template is
                // extensible.
                if (this.AFCase.PISystem.Supports(PISystemFeatures.ElementCategories))
                {
                    return this.ReadOnlyState;
                }
                else
                {
                    return (this.ReadOnlyState || !AFPropertyPage.TemplateExtensible(this.AFCase));
                }
            }
        }

        protected void CheckControlState()
        {
            // Each control follows the page's read-only state. The categories also follow the
            // template rule in CategoriesReadOnly.
            afCategories.ReadOnly = this.CategoriesReadOnly;
            txtEndTime.ReadOnly = ReadOnlyState;
            txtStartTime.ReadOnly = ReadOnlyState;
            txtDescription.ReadOnly = ReadOnlyState;
            // The change button is disabled on a read-only page because the dialog writes the
            // previous case directly.
            ButtonChangePrevCase.Enabled = !ReadOnlyState;
        }

        /// <summary>
        /// Occurs when the edit is canceled.
        /// </summary>
        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            // Any error while restoring the name is swallowed. Cancelling an edit must not raise a
            // second error.
            try
            {
                ReinitializeName();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Occurs when a user edited value is ready for validation. This event can
        /// be canceled to prevent the control from losing focus.
        /// </summary>
        private void txtName_Validating(object sender, CancelEventArgs e)
        {
            // Returns when the user has not changed the value, so tabbing through the field
            // neither dirties the page nor writes anything.
            if (!this.txtName.Editing) return;

            //we want to allow the user to tab in and out of the control
            //without causing validation if the user does not change the 
            //value - this check is done in the FillInField method while
            //filling in the controls.  Only if you have changed the value
            //should you check the property after which if you are unable 
            //to set it we should prevent the control from losing focus.
            //Only perform this check if we are not writing the value
            //out immeadately - if we are writing the data out immeadately
            //than we do not need to cancel the control from losing focus
            //here - it will happen after the control checks to make
            //sure that the user did indeed change the value
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                // Deferred mode: the edit is only marked dirty and focus may leave freely. The
                // value is written later by Save.
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            // Immediate mode writes at once, and a failed write keeps focus in the control so the
            // user can correct or cancel the edit.
            if (!UpdateName())//failure causes control to loose focus
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Occurs when a changes an edit is accepted by the validity check.
        /// </summary>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtName.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                // Commit follows the same deferred or immediate rule as Validating, but it reports
                // failure through CommitSuccessful instead of cancelling focus.
                PageDirtyFlag = true;
                return;
            }

            if (!UpdateName()) //failure causes control to loose focus
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Occurs when the edit is canceled.
        /// </summary>
        private void txtDescription_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeDescription();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Occurs when a user edited value is ready for validation. This event can
        /// be canceled to prevent the control from losing focus.
        /// </summary>
        private void txtDescription_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtDescription.Editing) return;

            //we want to allow the user to tab in and out of the control
            //without causing validation if the user does not change the 
            //value - this check is done in the FillInField method while
            //filling in the controls.  Only if you have changed the value
            //should you check the property after which if you are unable 
            //to set it we should prevent the control from losing focus.
            //Only perform this check if we are not writing the value
            //out immeadately - if we are writing the data out immeadately
            //than we do not need to cancel the control from losing focus
            //here - it will happen after the control checks to make
            //sure that the user did indeed change the value
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            if (!UpdateDescription())//failure causes control to loose focus
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Occurs when a changes an edit is accepted by the validity check.
        /// </summary>
        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtDescription.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            if (!UpdateDescription()) //failure causes control to loose focus
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Occurs when the edit is canceled.
        /// </summary>
        private void txtStartTime_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeStartTime();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Occurs when a user edited value is ready for validation. This event can
        /// be canceled to prevent the control from losing focus.
        /// </summary>
        private void txtStartTime_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtStartTime.Editing) return;

            //we want to allow the user to tab in and out of the control
            //without causing validation if the user does not change the 
            //value - this check is done in the FillInField method while
            //filling in the controls.  Only if you have changed the value
            //should you check the property after which if you are unable 
            //to set it we should prevent the control from losing focus.
            //Only perform this check if we are not writing the value
            //out immeadately - if we are writing the data out immeadately
            //than we do not need to cancel the control from losing focus
            //here - it will happen after the control checks to make
            //sure that the user did indeed change the value
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            if (!UpdateStartTime(true))//failure causes control to loose focus
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Occurs when a changes an edit is accepted by the validity check.
        /// </summary>
        private void txtStartTime_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtStartTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            if (!UpdateStartTime(true))//failure causes control to loose focus
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Occurs when the edit is canceled.
        /// </summary>
        private void txtEndTime_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeEndTime();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Occurs when a user edited value is ready for validation. This event can
        /// be canceled to prevent the control from losing focus.
        /// </summary>
        private void txtEndTime_Validating(object sender, CancelEventArgs e)
        {
            if (!this.txtEndTime.Editing) return;

            //we want to allow the user to tab in and out of the control
            //without causing validation if the user does not change the 
            //value - this check is done in the FillInField method while
            //filling in the controls.  Only if you have changed the value
            //should you check the property after which if you are unable 
            //to set it we should prevent the control from losing focus.
            //Only perform this check if we are not writing the value
            //out immeadately - if we are writing the data out immeadately
            //than we do not need to cancel the control from losing focus
            //here - it will happen after the control checks to make
            //sure that the user did indeed change the value
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }
            if (!UpdateEndTime(true))//failure causes control to loose focus
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Occurs when a changes an edit is accepted by the validity check.
        /// </summary>
        private void txtEndTime_Commit(object sender, CommitEventArgs e)
        {
            if (!this.txtEndTime.Editing) return;
            if (!WriteChangesImmediately && !UpdateImmediately)
            {
                PageDirtyFlag = true;
                return;
            }

            if (!UpdateEndTime(true))//failure causes control to loose focus
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Occurs when the dialog buttons have been pressed and they have completed
        /// their work.
        /// </summary>
        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            // The dialog buttons may have changed the categories outside the text box. They are
            // reloaded only when the control asks for it.
            if (afCategories.Reinitialize)
            {
                this.ReinitializeCategories();
            }
            RestoreInitializingState();
        }

        /// <summary>
        /// Occurs when the dialog buttons has been pressed and before they do their
        /// work.
        /// </summary>
        private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            // Saved before the dialog does its work and restored in DialogButtonPressed, so the
            // refresh in between does not count as a user edit.
            this.SaveInitializingState(true);
        }

        /// <summary>
        /// Occurs when a user edited value is ready for validation. This event can
        /// be canceled to prevent the control from losing focus.
        /// </summary>
        private void afCategories_Validating(object sender, CancelEventArgs e)
        {
            //a flag indicating whether we succeeded saving the value - it is used
            //when reinitializing the control text
            bool bSuccessState = false;

            try
            {
                //we want to allow the user to tab in and out of the control
                //without causing validation if the user does not change the 
                //value - this check is done in the FillInField method while
                //filling in the controls.  Only if you have changed the value
                //should you check the property after which if you are unable 
                //to set it we should prevent the control from losing focus
                if (afCategories.Editing && AFCase != null)
                {
                    bSuccessState = this.UpdateCategories(afCategories, this.AFCase.Categories,
                        true/*bDisplayException*/);
                }
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                this.DisplayRetryCancel(afCategories, null/*caption*/, ex);
            }
            finally
            {
                // This runs after the catch block, so the outcome depends only on whether
                // UpdateCategories returned true. Any exception or false result keeps focus in the
                // categories control.
                e.Cancel = !bSuccessState;

                //if we succeeded updating the categories, reinitialize the text
                if (bSuccessState) UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        /// <summary>
        /// Occurs when the edit is canceled.
        /// </summary>
        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            try
            {
                ReinitializeCategories();
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Occurs when a changes an edit is accepted by the validity check.
        /// </summary>
        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            //a flag indicating whether we succeeded saving the value - it is used
            //when reinitializing the control text
            bool bSuccessState = false;

            try
            {
                //we want to allow the user to tab in and out of the control
                //without causing validation if the user does not change the 
                //value - this check is done in the FillInField method while
                //filling in the controls.  Only if you have changed the value
                //should you check the property after which if you are unable 
                //to set it we should prevent the control from losing focus
                if (afCategories.Editing && AFCase != null)
                {
                    bSuccessState = this.UpdateCategories(afCategories, this.AFCase.Categories,
                        true/*bDisplayException*/);
                }
            }
            catch (Exception ex)
            {
                this.DisplayRetryCancel(afCategories, null/*caption*/, ex);
            }
            finally
            {
                // The commit reports success only when UpdateCategories returned true. The text is
                // refreshed only then, so a failed commit leaves the user's edit visible.
                e.CommitSuccessful = bSuccessState;

                //if we succeeded updating the categories, reinitialize the text
                if (bSuccessState) UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        // called when The ChangeCase button is clicked
        private void changePrevCaseBtn_Click(object sender, EventArgs e)
        {
            if (this.AFCase == null) return;

            CaseSearchDialog dlg = null;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                dlg = new CaseSearchDialog();
                dlg.MultiSelect = false;
                dlg.CurrentCase = AFCase;
                dlg.EnableAnalysis = false;
                // The search criteria are keyed by the case's analysis and loaded from what was
                // persisted last, not from the analysis name.
                AFCaseSearch searchCriteria = new AFCaseSearch(AFCase.Analysis, false);

                // Don't use the analysis name as the search name.  We want to reload
                // the object based on the last search criteria.
                searchCriteria.UseAnalysisNameAsSearchName = false;	
                searchCriteria.LoadPersistedCriteria();

                // The dialog opens with the criteria the user last searched with.
                dlg.CaseCriteria = searchCriteria.AFCaseCriteria;

                dlg.ReturnEntireQuery = false;
                if (dlg.ShowDialog(this, AFCase.Analysis) == DialogResult.OK)
                {
                    // The previous case is written to the case as soon as the dialog returns OK.
                    // It does not wait for Save.
                    this.AFCase.PreviousCase = dlg.SelectedCase;

                    // remember the search criteria in case the user wants to change the previous case again.
                    searchCriteria.AFCaseCriteria = dlg.CaseCriteria;
                    // The criteria are persisted only after a selection, so cancelling the dialog
                    // keeps the earlier criteria.
                    searchCriteria.PersistCriteria();
                }
            }
            catch(Exception ex)
            {
			    // Errors here are sent only to debug output, and the page is left as it was.
			    Debug.WriteLine(ex.Message);
            }
            finally
            {
                if (dlg != null)
                {
                    //allow the dialog to release wire works
                    dlg.Dispose();
                    dlg = null;
                }
                this.Cursor = Cursors.Default;
            }
        }
        #endregion /* Methods */

        /// <summary>
        /// Gets or sets the AF Object.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Object AFObject
        {
            get
            {
                return this.mAFObject;
            }
            set
            {
                // Every assignment, even one that is not an AFCase, resets the name box's edited
                // flag. Only an AFCase reaches the typed setter.
                ResetNameTextBoxEditedFlag();
                AFCase theCase = value as AFCase;
                if (theCase != null)
                {
                    AFCase = theCase;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AF Case.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFCase AFCase
        {
            get
            {
                return this.mAFObject as AFCase;
            }
            set
            {
                ResetNameTextBoxEditedFlag();

                //indicate that the object is not valid - it will be set after the object
                //is validated in the FillInFields method
                mIsValidAFObject = false;

                // A hidden page defers loading until it is shown (UpdateOnLoad). A visible page
                // loads right here and tells the base class not to load it a second time.
                if (!Visible)
                {
                    UpdateOnLoad = true;
                }
                else
                {
                    //prevent the base class from doing its own LoadUpdate since this
                    //class handles it itself
                    IgnoreBaseUpdateLoad = true;
                }

                // Equality is tested before the base setter replaces the object. Object events are
                // added and default-error suppression is reset only when the object really
                // changes.
                bool bEqual = Object.Equals(base.AFObject, value);
                base.AFObject = value;

                if (!bEqual)
                {
                    //if we are changing the object then we must reset the validation check
                    IgnoreDefaultErrors = false;
                    AddObjectEvent(mAFObject);
                }
                //set the object - the control will update internally if it changed
                afCategories.AFObject = mAFObject;
                // Any focus target left from a failed save of the previous object is dropped.
                mSetFocusControl = null;

                if (!UpdateOnLoad)
                {
                    // Fills the fields right away for a visible page.
                    LoadUpdate();
                }

                //make sure the base class does not automatically call UpdateFields
                //while we are about to UpdateFields ourselves (already effectively
                //did it above)
                IgnoreBaseUpdateLoad = false;
            }
        }

        /// <summary>
        /// Overrides the base method to perform the fill in the fields when 
        /// the control is displayed for the first time.
        /// </summary>
        protected override void LoadUpdate()
        {
            FillInFields();	// update the fields on the page
            base.LoadUpdate();
        }

		/// <summary>
		/// Clears the field text.
		/// </summary>
        protected override void ClearFields()
        {
		    ClearName();
		    ClearDescription();
		    ClearStartTime();
		    ClearEndTime();
		    ClearTemplate();
		    ClearCategories();
            ClearPrevCase();
        }

        /// <summary>
        /// Checks whether this User Control is read only.
        /// </summary>
        protected void CheckNameState()
        {
            // The name is read-only when editing is disabled or the whole page is read-only.
            txtName.ReadOnly = (!mbNameEditable || ReadOnlyState);
        }

        /// <summary>
        /// Clears the name field.
        /// </summary>
		protected void ClearName()
		{
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);

                //indicates whether the object attribute is editable or not
                mbNameEditable = true;

                //mark the control as uninitialized
                txtName.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
		}

        /// <summary>
        /// Checks whether this User Control is read only.
        /// </summary>
        protected void CheckDescriptionState()
		{
			// A description that cannot be edited is shown blank rather than as stale text.
			if(!mbDescriptionEditable)
			{
				txtDescription.Text = String.Empty;
			}
		}

        /// <summary>
        /// Clears the description field.
        /// </summary>
		protected void ClearDescription()
		{
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);

                //indicates whether the object attribute is editable or not
                mbDescriptionEditable = true;

                //mark the control as uninitialized
                txtDescription.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the start time
        /// </summary>
        protected void ClearStartTime()
        {
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);
                txtStartTime.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the end time
        /// </summary>
        protected void ClearEndTime()
        {
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);
                txtEndTime.Uninitialized = true;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }
        
        /// <summary>
        /// Checks whether this User Control is read only.
        /// </summary>
        protected void CheckTemplateState()
		{
			if(!mbTemplateEditable)
			{
				valueTemplate.Text = string.Empty;
			}

			// The dialog button is usable only when the page is writable, editing is allowed and a
			// template name is shown. With no template there is nothing to open, so
			// valueTemplate_DialogButtonClick also checks for null.
			valueTemplate.ButtonReadOnly = ReadOnlyState || !mbTemplateEditable || String.IsNullOrEmpty(valueTemplate.Text);
		}

		/// <summary>
		/// Clears the template field.
		/// </summary>
		protected void ClearTemplate()
		{
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);

                //indicates whether the object attribute is editable or not
                mbTemplateEditable = true;

                //mark the control as uninitialized
                valueTemplate.Uninitialized = true;

                // The template box accepts no typing; the case's template is only shown here and
                // opened through its button.
                valueTemplate.TextReadOnly = true;  
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
		}

        /// <summary>
        /// Clears the category field.
        /// </summary>
        protected void ClearCategories()
        {
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);
                // Reset returns the control to its empty state. Uninitialized is what makes
                // SetCategoryField treat the next fill as the first one.
                afCategories.Reset();

                //this will set the read only mode.  It might change from view to the
                //next.  Set it also for the Uninitiialized mode so that we won't have
                //to patch later on
                afCategories.ReadOnly = CategoriesReadOnly;
                
                AFCase theCase = this.mAFObject as AFCase;
                if (theCase != null)
                {
                    // The selectable items are reset to all element categories of the case's
                    // database before SetCategoryField narrows them.
                    afCategories.CategoryItemsIntersection =
                        CategoriesListDlg.GetCategoryItems(theCase.Database.ElementCategories);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Clears the previous case field.
        /// </summary>
        protected void ClearPrevCase()
        {
            FieldCleared = true;

            try
            {
                SaveInitializingState(true);
                // Setting null makes the text box show an empty string.
                txtPrevCase.Text = null;
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Overrides the base method to adjust its version of the flag EnableObjectChangedEvents,
        /// before calling the base class method.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            //if we are being shown then set the validity check to true -
            //this code was needed since a previously destroyed property
            //page could have changed the value and would cause a problem
            //afterwards - since after the property page gets destroyed
            //both control step out of their bounds
            if (this.Visible)
            {
                // Each time the page is shown, errors are reported again, even if an earlier save
                // chose Ignore.
                IgnoreDefaultErrors = false;
            }
        }
        
        /// <summary>
        /// Gets the AF Case for the current attribute.
        /// </summary>
        protected AFCase GetCase()
        {
            AFCase theCase = null;
            if (mAFObject != null)
            {
                theCase = mAFObject as AFCase;
            }
            return theCase;
        }

        /// <summary>
        /// Fills the user control fields with text.
        /// </summary>
        protected override void FillInFields()
        {
            // Re-entrant calls made during a save or restore of the initializing state are
            // ignored.
            if (Initializing) return;

            try
            {
                FillingInFields = true;
                this.Cursor = Cursors.WaitCursor;

                //so that the call to ClearFields will not actually clear the fields
                //but instead will just reset the uninitalized flags causing the controls
                //to refill in the values when the control regains focus
                SaveInitializingState(true);
                ClearFields();

                bool bContinue = true;

                AFCase theCase = mAFObject as AFCase;

                // Only a valid case is marked valid and loaded. An invalid one leaves the fields
                // cleared and skips the state checks.
                if (AFBaseUserControl.AFValid(theCase))
                {
                    mIsValidAFObject = true;

                    SetNameField(theCase);
                    SetDescriptionField(theCase);
                    SetStartTimeField(theCase);
                    SetEndTimeField(theCase);
                    SetTemplateField(theCase);
                    SetCategoryField(theCase);
                    SetPrevCaseField(theCase);
                    SetExtendedProperties(theCase);
                    SetAnnotations(theCase);
                }
                else
                {
                    bContinue = false;
                }

                //set the control state properly
                if (bContinue)
                {
                    CheckNameState();
                    CheckDescriptionState();
                    CheckTemplateState();
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
                FillingInFields = false;
                // Set even on failure, so the next post-process pass reapplies the read-only and
                // editable state of every control.
                FieldCleared = true;
                this.Cursor = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Sets the name field.
        /// </summary>
        protected void SetNameField(AFCase theCase)
        {
            if (theCase == null) return;
            if (txtName.Uninitialized)
            {
                if (mbNameEditable)
                {
                    mbNameEditable = (this.OnlyOneAttribute || (txtName.Uninitialized));
                }

                string sName = theCase.Name;//basic name
                string ID = theCase.ID.ToString();
                ID = ID.Replace("{", "");
                ID = ID.Replace("}", "");

                // A case whose name is just its ID shows an empty name box. The braces are
                // stripped and the comparison ignores case, so both "{id}" and "id" forms match.
                if (!string.Equals(sName, ID, StringComparison.OrdinalIgnoreCase))
                {
                    txtName.InitializeObject(sName);
                }
                else
                {
                    txtName.InitializeObject(null);
                }

                //even though the control will take care of reinitializing itself
                //this method can be called by anyone - it is therefore safer to
                //set the uninitialized flag to false
                txtName.Uninitialized = false;
            }
        }

        /// <summary>
        /// Sets the description field.
        /// </summary>
        protected void SetDescriptionField(AFCase theCase)
		{
            if (theCase == null) return;
            if (mbDescriptionEditable)
            {
                string sDescription = theCase.Description;//description
                // Editing stays allowed only while the control is uninitialized or already shows
                // the case's description. A mismatch turns it off, and CheckDescriptionState then
                // blanks the box.
                mbDescriptionEditable = (txtDescription.Uninitialized || sDescription == txtDescription.Text);
                if (txtDescription.Uninitialized)
                {
                    txtDescription.InitializeObject(sDescription);
                }

                //even though the control will take care of reinitializing itself
                //this method can be called by anyone - it is therefore safer to
                //set the uninitialized flag to false
                txtDescription.Uninitialized = false;
            }
		}

        /// <summary>
        /// Sets the start time
        /// </summary>
        protected void SetStartTimeField(AFCase theCase)
        {
            if (theCase == null) return;
            try
            {
                // A time that cannot be shown is ignored, and the picker keeps its previous value.
                txtStartTime.DateTime = theCase.StartTime.LocalTime;//start time
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Sets the end time
        /// </summary>
        protected void SetEndTimeField(AFCase theCase)
        {
            if (theCase == null) return;
            try
            {
                txtEndTime.DateTime = theCase.EndTime.LocalTime;//end time
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Sets the template field.
        /// </summary>
		protected void SetTemplateField(AFCase theCase)
		{
            if (theCase == null) return;
            if (mbTemplateEditable)
            {
                string sTemplateName =
                    (theCase.Template != null) ? theCase.Template.Name : string.Empty;

                // The same rule as the description: a template name that differs from what the
                // control shows disables editing, and CheckTemplateState then blanks the text.
                mbTemplateEditable = (valueTemplate.Uninitialized || string.Equals(sTemplateName, valueTemplate.Text));

                if (valueTemplate.Uninitialized)
                {
                    valueTemplate.InitializeObject(sTemplateName);
                }

                //even though the control will take care of reinitializing itself
                //this method can be called by anyone - it is therefore safer to
                //set the uninitialized flag to false
                valueTemplate.Uninitialized = false;
            }
		}
        
        /// <summary>
        /// Sets the category field
        /// </summary>
        protected void SetCategoryField(AFCase theCase)
        {
            if (theCase == null) return;
            // A template that does not let its cases extend it makes the categories read-only.
            // This overrides whatever CategoriesReadOnly set in ClearCategories.
            if (theCase.Template != null && theCase.Template.AllowElementToExtend == false)
            {
                afCategories.ReadOnly = true;
            }

            //get the case categories
            string ObjectCategoriesString = CategoriesListDlg.GetCategoriesString(theCase);

            //copy the union list in order to update it (becase a union should listed
            //the values we currently know about plus any new value we fildn now plus
            //any modified value that other editiors set since the last refresh)
            afCategories.CategoryItemsUnion = CategoriesListDlg.MergeItems(
                afCategories.CategoryItemsUnion, ObjectCategoriesString);

            //if the control is not initialized its the first time its loaded (or its
            //restated due to a circumstance indicating the control is out of sync (that is
            //it did not empty its value on page go to idle state)
            if (afCategories.Uninitialized)
            {
                //reset the uninitialized flag
                afCategories.Uninitialized = false;

                //set the first version of EditedObjectString
                afCategories.EditedObjectString = ObjectCategoriesString;

                //Intersection is initially set to the ObjectCategories because the control
                //only list stuff in the intersection, because there is obviously nothing in
                //the control to compare to original to, or the control is out of sync with
                //the world we must check everything
                afCategories.CategoryItemsIntersection = ObjectCategoriesString;
            }
            else //otherwise on subsequent updates, we must intersect with any values that
            {     //were read off the object.  MergeItems() was take care of the union
                // Later refreshes narrow the shown set to what every read still agrees on, while
                // MergeItems keeps widening the union. For example, if the intersection holds A
                // and B and the case now reports B and C, the intersection becomes B and the union
                // holds A, B and C. The text box shows only the intersection.
                afCategories.CategoryItemsIntersection = CategoriesListDlg.ItemIntersection(
                    afCategories.CategoryItemsIntersection, ObjectCategoriesString);

                //We reinitialize the text pane after the actual updates have happened
                //(because OnParse event will not fire until the category dialog is closed)
                afCategories.Text = afCategories.CategoryItemsIntersection;
            }
        }

        /// <summary>
        /// Sets the Prev Case field
        /// </summary>
        protected void SetPrevCaseField(AFCase theCase)
        {
            if (theCase == null) return;
            // With no previous case, the box keeps the empty text set by ClearPrevCase.
            if (theCase.PreviousCase == null) return;

            // Shows whatever the previous case's ToString returns.
            string prevCase = theCase.PreviousCase.ToString();
            txtPrevCase.Text = prevCase;
        }

        /// <summary>
        /// Sets the Link Labels
        /// </summary>
        internal void SetExtendedProperties(AFCase theCase)
        {
            if (theCase == null) return;
            try
            {
                // The count of extended properties is inserted into the localized label format.
                linkExtendedProperties.Text =
                    string.Format(Properties.Resources.LABEL_ExtendedProperties, theCase.ExtendedProperties.Count);
                // Requests the general layout pass (DoGeneralWork), because the label width can
                // change with the count.
                GeneralWorkRequired = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Sets the Case's Annotations
        /// </summary>
        internal void SetAnnotations(AFCase theCase)
        {
            if (theCase == null) return;
            try
            {
                // The annotations label shows the annotation count. A failure to read annotations
                // leaves the label unchanged.
                linkAnnotations.Text =
                    string.Format(Properties.Resources.LABEL_Annotations, theCase.GetAnnotations().Count);
                GeneralWorkRequired = true;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Gets the AF NameValueCollection in the AFCase.
        /// </summary>
        protected AFCategories AFCategories
        {
            get
            {
                AFCase theCase = this.AFCase;
                // Null when no case is loaded.
                return theCase != null ? theCase.Categories : null;
            }
        }

        #region ReinitializeControl

        /// <summary>
        /// Overloaded (override) to provide extra work to leave the name
        /// control in its unedited state.
        /// </summary>
        protected override void UpdateNameTextBox()
        {
            // The base class calls this to put the name box back in its unedited state.
            ReinitializeName();
        }

        /// <summary>
        /// Reinitializes the name control.
        /// </summary>
        protected void ReinitializeName()
        {
            try
            {
                //we want the control to fire its events whenever it does something
                //so that we can reset the control properly (usually it just clears)
                ResetNameTextBoxEditedFlag();
                // Saved before ClearName, because ClearName restores the initializing state itself
                // when it finishes.
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //ClearFields also resets Initializing to false hence the call to save State Initializing
                ClearName();
                if (theCase != null)
                {
                    SetNameField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the description control.
        /// </summary>
        protected void ReinitializeDescription()
        {
            try
            {
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //ClearFields also resets Initializing to false hence the call to save State Initializing
                ClearDescription();
                if (theCase != null)
                {
                    SetDescriptionField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the general stuff at the bottom of the tab control.
        /// </summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            // The three links are placed in one row left to right, each after the previous one's
            // right edge plus both margins. For example, if the first link ends at 150 and each
            // margin is 3, the annotations link starts at 156.
            linkAnnotations.Top = linkExtendedProperties.Top;
            linkAnnotations.Left = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right + linkAnnotations.Margin.Left;
            linkSecurity.Top = linkExtendedProperties.Top;
            linkSecurity.Left = linkAnnotations.Right + linkAnnotations.Margin.Right + linkSecurity.Margin.Left;
        }

        /// <summary>
        /// Reinitializes the start time control
        /// </summary>
        protected void ReinitializeStartTime()
        {
            try
            {
                // The times have no Clear step. The picker is simply overwritten with the case's
                // value.
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;
                //SetStartTimeField also resets Initializing to false hence the call to save State Initializing
                if (theCase != null)
                {
                    SetStartTimeField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the end time control
        /// </summary>
        protected void ReinitializeEndTime()
        {
            try
            {
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //SetEndTimeField also resets Initializing to false hence the call to save State Initializing
                if (theCase != null)
                {
                    SetEndTimeField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the template control.
        /// </summary>
        protected void ReinitializeTemplate()
        {
            try
            {
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //ClearFields also resets Initializing to false hence the call to save State Initializing
                ClearTemplate();
                if (theCase != null)
                {
                    SetTemplateField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the category control.
        /// </summary>
        protected void ReinitializeCategories()
        {
            try
            {
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //ClearFields also resets Initializing to false hence the call to save State Initializing
                ClearCategories();
                if (theCase != null)
                {
                    SetCategoryField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Reinitializes the Previous Case control.
        /// </summary>
        protected void ReinitializePrevCase()
        {
            try
            {
                SaveInitializingState(true);
                //get the object
                AFCase theCase = this.mAFObject as AFCase;

                //ClearFields also resets Initializing to false hence the call to save State Initializing
                ClearPrevCase();
                if (theCase != null)
                {
                    SetPrevCaseField(theCase);
                }
            }
            catch (System.Exception) { }
            finally
            {
                RestoreInitializingState();
            }
        }
        #endregion
        #region UpdateObject

        /// <summary>
        /// Update the name text box of the Case.
        /// </summary>
        protected bool UpdateName()
        {
            bool bContinue = false;
            string sOldName = null;
            bool bReinitialize = true;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                CommittingChanges = true;

                if (mAFObject != null)
                {
                    //get the object to update
                    AFCase theCase = mAFObject as AFCase;
                    if (theCase != null)
                    {
                        // keep the old name in case there is a problem
                        //so we will be able to show this name
                        sOldName = theCase.Name;//title

                        //set the new name
                        theCase.Name = txtName.EditedObject as string;
                    }
                    //if execution got here then we succeeded updating the text box
                    //set the return flag to true
                    bContinue = true;
                }
            }
            catch (System.Exception e)
            {
                // On failure the control keeps the user's text so the Retry/Cancel choice still
                // applies to it.
                bReinitialize = false;
                // The caption uses the name from before the write, since the failed write may have
                // left the new name invalid.
                DisplayRetryCancel(txtName, GetCaption(sOldName), e);
            }
            finally
            {
                //reinitialze the control in case of success or in case the control
                //has lost its internal synchronization with the actial object
                //sometimes we initialize the control but do not want to actult
                //uninitialize it only want to fire only one event like the event
                //for use of the wait cursor
                if (bReinitialize)
                    ReinitializeDescription();

                this.Cursor = Cursors.Default;
                CommittingChanges = false;
            }
            return bContinue;
        }


        /// <summary>
        /// Update the description text box of the attribute.
        /// </summary>
        protected bool UpdateDescription()
        {
            bool bContinue = false;
            string sOldName = null;
            bool bReinitialize = true;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                CommittingChanges = true;

                if (mAFObject != null)
                {
                    //get the object to update
                    AFCase theCase = mAFObject as AFCase;
                    if (theCase != null)
                    {
                        // keep the old name in case there is a problem
                        //so we will be able to show this name
                        sOldName = theCase.Name;//title

                        //set the new name
                        theCase.Description = txtDescription.EditedObject as string;
                    }
                    //if execution got here then we succeeded updating the text box
                    //set the return flag to true
                    bContinue = true;
                }
            }
            catch (System.Exception e)
            {
                // Keeps the user's text after a failure, as in UpdateName.
                bReinitialize = false;
                DisplayRetryCancel(txtDescription, GetCaption(sOldName), e);
            }
            finally
            {
                //reinitialze the control in case of success or in case the control
                //has lost its internal synchronization with the actial object
                //sometimes we initialize the control but do not want to actult
                //uninitialize it only want to fire only one event like the event
                //for use of the wait cursor
                if (bReinitialize)
                    ReinitializeDescription();

                this.Cursor = Cursors.Default;
                CommittingChanges = false;
            }
            return bContinue;
        }

        /// <summary>
        /// Update the start time
        /// </summary>
        /// <param name="bDisplayException">bDisplayException</param>
        protected bool UpdateStartTime(bool bDisplayException)
        {
            bool bContinue = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                //see the comment in the method ClearCategoriesText why we should save the
                //state of the controls Initializing and Uninitializing prior to clearing its text
                SaveInitializingState(true);

                AFCase theCase = AFCase;
                if (theCase != null)
                {
                    // Writes the start time only when it differs from the case's value, so an
                    // untouched picker causes no write and no error.
                    if (Changed(theCase.StartTime, txtStartTime.DateTime))
                    {
                        theCase.SetStartTime(txtStartTime.DateTime);
                    }
                }

                //make sure to only ReinitializeName if we succeeded setting the name
                //- if an exception occured it will probably be handled appropriately
                //to cause this method to terminate before we get here
                bContinue = true;
            }
            catch (System.Exception e)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(txtStartTime, GetCaption(AFObjectName), e);
                }
                else
                {
                    //if we got to the exception and we are not asked to display the
                    //exception it must mean that the caller needs to catch it and
                    //perform some action on its own - so we actually rethrow it
                    throw;
                }
            }
            finally
            {
                //reinitialze the control in case of success or in case the control
                //has lost its internal synchronization with the actial object
                //sometimes we initialize the control but do not want to actult
                //uninitialize it only want to fire only one event like the event
                //for use of the wait cursor
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bContinue;
        }

        /// <summary>
        /// Update the end time
        /// </summary>
        /// <param name="bDisplayException">bDisplayException</param>
        protected bool UpdateEndTime(bool bDisplayException)
        {
            bool bContinue = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                //see the comment in the method ClearCategoriesText why we should save the
                //state of the controls Initializing and Uninitializing prior to clearing its text
                SaveInitializingState(true);

                AFCase theCase = AFCase;
                if (theCase != null)
                {
                    // Same check for the end time. The picker defaults to AFTime.MaxValue when
                    // empty, as set up in the constructor.
                    if (Changed(theCase.EndTime, txtEndTime.DateTime))
                    {
                        theCase.SetEndTime(txtEndTime.DateTime);
                    }
                }

                //make sure to only ReinitializeName if we succeeded setting the name
                //- if an exception occured it will probably be handled appropriately
                //to cause this method to terminate before we get here
                bContinue = true;
            }
            catch (System.Exception e)
            {
                if (bDisplayException)
                {
                    DisplayRetryCancel(txtEndTime, GetCaption(AFObjectName), e);
                }
                else
                {
                    //if we got to the exception and we are not asked to display the
                    //exception it must mean that the caller needs to catch it and
                    //perform some action on its own - so we actually rethrow it
                    throw;
                }
            }
            finally
            {
                //reinitialze the control in case of success or in case the control
                //has lost its internal synchronization with the actial object
                //sometimes we initialize the control but do not want to actult
                //uninitialize it only want to fire only one event like the event
                //for use of the wait cursor
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return bContinue;
        }


        /// <summary>
        /// Commit the edits made to the property. This includes checking the data
        /// for validity and saving it to the underlying NI.
        /// </summary>
        ///
        /// <returns>True if the property is successfully saved; false otherwise.</returns>
        public override bool Save()
        {
            //if no changes then dont bother or if the user clicked Cancel then return
            if (IsDirty)
            {
                try
                {
                    // This must come before Validate. Validate can make the text boxes commit, and
                    // the saved initializing state keeps them from clearing their text meanwhile.
                    this.SaveInitializingState(true);//causes text box to not call its Clear method

                    //Validate must be called manually in order to get the text box to commit its value
                    //if focus note is already on a text box then the text box has not Validate
                    //event
                    if (!this.Validate(true))
                    {
                        //user will have to retry the Save operation after they correct the error
                        return false;
                    }

                    AFCase theCase = AFCase;
                    if (AFBaseUserControl.AFValid(theCase))
                    {
                        // recall the index of the top most control to focus the one that
                        // threw the exception
                        mSetFocusControl = txtName;
                        // An empty name box is never written back, so saving cannot give the case
                        // a blank name. The name is written only when it differs from the case's
                        // current name.
                        if (!String.IsNullOrEmpty(txtName.Text) &&
                            Changed(theCase.Name, txtName))
                        {
                            theCase.Name = txtName.Text;
                        }

                        // recall the index of the top most control to focus the one that
                        // threw the exception
                        mSetFocusControl = txtDescription;
                        if (Changed(theCase.Description, txtDescription))
                        {
                            theCase.Description = txtDescription.Text;
                        }

                        // recall the index of the top most control to focus the one that
                        // threw the exception
                        mSetFocusControl = txtStartTime;
                        // The argument is false, so any failure is rethrown rather than shown. It
                        // propagates through the outer catch, which rethrows it too, and
                        // mSetFocusControl still points at the start time control.
                        UpdateStartTime(false);

                        mSetFocusControl = txtEndTime;
                        try
                        {
                            // End time failures are caught here instead. The message offers Retry
                            // or Ignore. Unless the user chose Ignore, Save returns false and
                            // focus is moved to the end time control.
                            UpdateEndTime(false);
                        }
                        catch (System.Exception ex)
                        {
                            //show error message, just ex.Message instead of Retry/Ignore
                            //because it will only give you two options for Retry/Cancel
                            ShowMessage(ex.Message, true);
                            if (!IgnoreDefaultErrors)
                            {
                                FocusControl = mSetFocusControl;
                                return false;
                            }
                        }

                        // Categories are written only when the case has no template or its
                        // template allows extension. This is the same condition under which
                        // SetCategoryField leaves the control writable.
                        if (theCase.Template == null || theCase.Template.AllowElementToExtend == true)
                        {
                            // recall the index of the top most control to focus the one that
                            // threw the exception
                            mSetFocusControl = afCategories;
                            // Only an active edit is pushed. If the control is not editing, its
                            // value already matches the case.
                            if (afCategories.Editing)
                            {
                                //set this so we will know which control was not updated because
                                //of an exception
                                mSetFocusControl = afCategories;

                                //user is not editing the control - it must be in its initialize state
                                //aside from the Validate, we must always update in order to confirm
                                //that the control is in sync with the object, since action buttons
                                //might have been clicked
                                if (this.UpdateCategories(afCategories, AFCategories, true))
                                {
                                    //reinitialize the text after the updates are completed
                                    //(If you update the value by using the button, we should
                                    //reinitializethe text here - Done here by IF statement because
                                    //OnParse will not kick in if you use the action button to change
                                    //text)
                                    UpdateCategoriesText(afCategories, AFCategories);
                                }
                            }
                        }

                        // setting this to null will allow us to focus the control that threw
                        // the exceptions rather than the one that was last focued
                        mSetFocusControl = null;
                    }
                }
                catch (System.Exception)
                {
                    //at this point either an exception showed a message to the user
                    //or user chose not to view 
                    throw;
                }
                finally
                {
                    // The IgnoreDefaultErrors should be set to false so that if the user does a SaveChanges()
                    // we will display the Ignore/Retry dialog box if we caught an error in the given
                    // attribute.  The UpdateJustNeed should be set to true so that SaveChanges()
                    // will always update the required attributes despite the results of checking IsDirty

                    ResetControlFocus();
                    RestoreInitializingState();
                }
            }

            //dont save if no changes or either condition fails

            if (!IgnoreDefaultErrors)
            {
                // The base class performs the actual save of the object.
                return base.Save();
            }

            //reset the flag
            PageDirtyFlag = false;
            return true;
        }

        protected bool IgnoreDefaultErrors
        {
            get { return mIgnoreDefaultErrors; }
            set { mIgnoreDefaultErrors = value; }
        }

        /// <summary>
        /// Overrides the base method to free managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (valueTemplate != null)
                {
                    // The image list comes from AFImageList rather than from this page's
                    // components, so it is detached here rather than disposed.
                    valueTemplate.ImageList = null;
                }

                if (components != null)
                {
                    // Disposes the container created by InitializeComponent.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Post Process
        /// <summary>
        /// Returns or sets the focus control after all the commit segment are done.
        /// </summary>
        protected System.Windows.Forms.Control FocusControl
        {
            get { return mFocusControl; }
            set
            {
                mFocusControl = value;
                // A non-null value schedules the post-process pass that gives the control focus.
                // Null only clears the target.
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Overload (override) to widen the PreviousCase Text Box to the
        /// width of the page.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            //the rest of the stuff we adjusted are the buttons based on the correct width

            if (!AutoLayoutChildren) return;

            try
            {
                //reduce flicker
                this.SuspendLayout();

                // The previous case box fills the space up to the change button, less its right
                // margin, but never gets narrower than the minimum width. For example, with the
                // button at 400, a margin of 3 and the box at 100, the width is 297.
                this.txtPrevCase.Width = Math.Max(DrawingHelper.MinimumControlWidth,
                    ButtonChangePrevCase.Left - txtPrevCase.Margin.Right - txtPrevCase.Left);
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
            }

            // at this point the link extended properties has been
            // adjusted correctly based on the border.  Shift to the
            // right any labels
            linkAnnotations.Top = linkExtendedProperties.Top;
            // The same row layout as DoGeneralWork, reapplied after localization resizes the
            // links.
            linkAnnotations.Left = linkExtendedProperties.Right +
                                   linkExtendedProperties.Margin.Right + linkAnnotations.Margin.Left;
            linkSecurity.Top = linkExtendedProperties.Top;
            linkSecurity.Left = linkAnnotations.Right +
                                   linkAnnotations.Margin.Right + linkSecurity.Margin.Left;
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            try
            {
                // The state checks run once after each fill or clear. The flag is reset first so
                // they do not run again until another field is cleared.
                if (FieldCleared)
                {
                    FieldCleared = false;
                    CheckNameState();
                    CheckDescriptionState();
                    CheckTemplateState();
                    CheckControlState();
                }

                // The focus target is used once and then cleared, so a stale control does not take
                // focus on the next pass.
                if (FocusControl != null)
                {
                    FocusControl.Focus();
                    FocusControl = null;
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Displays a message passed in by the caller.  If the bUseRetryIgnore flag
        /// is true it will give user a chance to retry/ignore in which case the
        /// IgnoreDefaultError will be set to true so we know not to show the
        /// message if they click save again, if the bUseRetryIgnore is false
        /// we just show the message OK
        /// </summary>
        ///
        /// <param name="message">Message to display</param>
        ///
        /// <param name="bUseRetryIgnore">Flag indicating whether we will use default
        /// Retry/Ignore message or we just show the message with OK</param>
        ///
        protected void ShowMessage(string message, bool bUseRetryIgnore)
        {
            if (message == null)
                message = string.Empty;

            if (bUseRetryIgnore)
            {
                // The dialog appears only while errors are not being ignored. If the user chooses
                // to ignore, IgnoreDefaultErrors becomes true, later messages are suppressed and
                // Save finishes without the base save.
                if (!IgnoreDefaultErrors && DrawingHelper.ShowRetryIgnoreMessage(this, null /*title*/, null /*help*/, message))
                {
                    // by default we will allow the user to retry the operation
                    // without displaying the message

                    IgnoreDefaultErrors = true;
                }
            }
            else
            {
                DisplayErrorMessage(null /*title*/, message);
            }
        }
        #endregion

        private void AFGeneralCasePage_Resize(object sender, EventArgs e)
        {
            // The page is split at its midpoint. For example, a page 600 wide splits at 300, the
            // categories label moves to 304 and the categories control stretches to 4 short of the
            // right edge.
            int xLeftRightTab = this.Width / 2;
            
            //Template
            valueTemplate.Width = Math.Max(0, xLeftRightTab - valueTemplate.Left);
            
            //Categories
            labelCategories.Left = xLeftRightTab + 4;
            // The control's position depends on the label's new Right, so the label must be moved
            // first.
            afCategories.Left = labelCategories.Right + 4;
            afCategories.Width = this.Width - afCategories.Left - 4;

            //StartTime
            txtStartTime.Width = Math.Max(0, xLeftRightTab - txtStartTime.Left);

            //EndTime
            labelEndTime.Left = xLeftRightTab + 4;
            // Same order for the end time: the label moves first, then the picker follows its
            // right edge.
            txtEndTime.Left = labelEndTime.Right + 4;
            txtEndTime.Width = this.Width - txtEndTime.Left - 4;
        }

        private void valueTemplate_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (this.AFCase != null && this.AFCase.Template != null)
                {
                    // Opens the template's own properties and is only reached when the case has a
                    // template.
                    AFOperations.ShowProperties(this, this.AFCase.Template, AFContext, AFPath, AFFilter,
                        false /* allowGotoSourceItem */, AFIdentity.None);
                }
            }
            catch (System.Exception) { }
            finally
            {
                this.Cursor = Cursors.Default;
            }

        }

        private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.AFCase != null)
            {
                // The editor opens read-only when the page is read-only.
                AFOperations.EditExtendedProperties(this, this.AFCase, ReadOnlyState);
            }
        }

        private void linkAnnotations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditAnnotations(this, this.AFObject, this.ReadOnly);
        }

        private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditSecurity(this, this.AFObject, ReadOnlyState);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralCasePage));
            this.labelStartTime = new System.Windows.Forms.Label();
            this.labelEndTime = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.txtStartTime = new AFDateTimePickerCtrl();
            this.txtEndTime = new AFDateTimePickerCtrl();
            this.txtDescription = new AFTextBoxCtrl();
            this.labelPrevCase = new System.Windows.Forms.Label();
            this.ButtonChangePrevCase = new AFButton();
            this.txtPrevCase = new System.Windows.Forms.TextBox();
            this.valueTemplate = new AFTextButtonCtrl();
            this.afCategories = new AFCategoriesCtrl();
            this.label3 = new System.Windows.Forms.Label();
            this.labelCategories = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.txtName = new AFTextBoxCtrl();
            this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
            this.linkAnnotations = new System.Windows.Forms.LinkLabel();
            this.linkSecurity = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // labelStartTime
            // 
            resources.ApplyResources(this.labelStartTime, "labelStartTime");
            this.labelStartTime.BackColor = System.Drawing.Color.Transparent;
            this.labelStartTime.Name = "labelStartTime";
            // 
            // labelEndTime
            // 
            resources.ApplyResources(this.labelEndTime, "labelEndTime");
            this.labelEndTime.BackColor = System.Drawing.Color.Transparent;
            this.labelEndTime.Name = "labelEndTime";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Name = "labelDescription";
            // 
            // txtStartTime
            // 
            this.txtStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtStartTime.ImageIndex = 1;
            resources.ApplyResources(this.txtStartTime, "txtStartTime");
            this.txtStartTime.Name = "txtStartTime";
            // 
            // txtEndTime
            // 
            resources.ApplyResources(this.txtEndTime, "txtEndTime");
            this.txtEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.txtEndTime.ImageIndex = 1;
            this.txtEndTime.Name = "txtEndTime";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // labelPrevCase
            // 
            resources.ApplyResources(this.labelPrevCase, "labelPrevCase");
            this.labelPrevCase.BackColor = System.Drawing.Color.Transparent;
            this.labelPrevCase.Name = "labelPrevCase";
            // 
            // ButtonChangePrevCase
            // 
            resources.ApplyResources(this.ButtonChangePrevCase, "ButtonChangePrevCase");
            this.ButtonChangePrevCase.Name = "ButtonChangePrevCase";
            this.ButtonChangePrevCase.UseVisualStyleBackColor = true;
            // 
            // txtPrevCase
            // 
            resources.ApplyResources(this.txtPrevCase, "txtPrevCase");
            this.txtPrevCase.Name = "txtPrevCase";
            this.txtPrevCase.ReadOnly = true;
            // 
            // valueTemplate
            // 
            this.valueTemplate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            resources.ApplyResources(this.valueTemplate, "valueTemplate");
            this.valueTemplate.Name = "valueTemplate";
            this.valueTemplate.DialogButtonClick += new AFBaseUserControl.DialogButtonClickEventHandler(this.valueTemplate_DialogButtonClick);
            // 
            // afCategories
            // 
            resources.ApplyResources(this.afCategories, "afCategories");
            this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afCategories.Name = "afCategories";
            this.afCategories.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            // 
            // labelCategories
            // 
            resources.ApplyResources(this.labelCategories, "labelCategories");
            this.labelCategories.BackColor = System.Drawing.Color.Transparent;
            this.labelCategories.Name = "labelCategories";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.BackColor = System.Drawing.Color.Transparent;
            this.labelName.Name = "labelName";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // linkExtendedProperties
            // 
            resources.ApplyResources(this.linkExtendedProperties, "linkExtendedProperties");
            this.linkExtendedProperties.BackColor = System.Drawing.Color.Transparent;
            this.linkExtendedProperties.Name = "linkExtendedProperties";
            this.linkExtendedProperties.TabStop = true;
            this.linkExtendedProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
            // 
            // linkAnnotations
            // 
            resources.ApplyResources(this.linkAnnotations, "linkAnnotations");
            this.linkAnnotations.Name = "linkAnnotations";
            this.linkAnnotations.TabStop = true;
            this.linkAnnotations.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAnnotations_LinkClicked);
            // 
            // linkSecurity
            // 
            resources.ApplyResources(this.linkSecurity, "linkSecurity");
            this.linkSecurity.Name = "linkSecurity";
            this.linkSecurity.TabStop = true;
            this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
            // 
            // AFGeneralCasePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.linkSecurity);
            this.Controls.Add(this.linkAnnotations);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.valueTemplate);
            this.Controls.Add(this.txtPrevCase);
            this.Controls.Add(this.linkExtendedProperties);
            this.Controls.Add(this.afCategories);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelCategories);
            this.Controls.Add(this.ButtonChangePrevCase);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtEndTime);
            this.Controls.Add(this.labelPrevCase);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.txtStartTime);
            this.Controls.Add(this.labelStartTime);
            this.Controls.Add(this.labelEndTime);
            this.Name = "AFGeneralCasePage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
