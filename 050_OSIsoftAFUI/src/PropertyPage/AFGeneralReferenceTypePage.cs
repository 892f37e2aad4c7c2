/*
 * Binds one reference type to a property page so its name, parent and child names, categories,
 * reference strength and allowed parent and child element templates can be viewed and edited.
 * Setting AFReferenceType either fills the controls at once or, before the handle exists, defers
 * the fill to OnLoad. Each editor follows one pattern: Validating and Commit return early unless
 * the control is editing, then either only mark the page dirty or, when UpdateImmediately is set,
 * write the value straight to the object through an Update method, while CancelEdit reloads the
 * control from the object. In deferred mode Save later writes every changed field in one pass.
 * Every write and refill is wrapped in SaveInitializingState(true) and RestoreInitializingState in
 * a finally block, so the pair stays balanced even when the object throws.
 */
namespace OSIsoft.AF.UI.PropertyPage
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.ComponentModel;
    using OSIsoft.AF.Asset;

    #region AFGeneralReferenceTypePage

    public partial class AFGeneralReferenceTypePage : AFPropertyPage
    {
        public AFGeneralReferenceTypePage() : base()
        {
            // The designer code must run first because every handler hookup below dereferences the
            // controls it creates.
            this.InitializeComponent();

            HelpFile = "AF.chm";
            // The help topic identifier is opaque and is used as given.
            HelpTopic = "GUID-724854F5-F7D2-4471-AE8A-E32DF5D104D1.html";

            // afCategories space
            afCategories.CategoryIdentity = AFIdentity.ReferenceType;
            afCategories.Commit += new CommitEventHandler(afCategories_Commit);
            afCategories.Validating += new CancelEventHandler(afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(categories_CancelEdit);
            afCategories.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(categories_DialogButtonPressed);
            afCategories.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(categories_DialogButtonPressing);
            afCategories.CategoryIdentity = AFIdentity.ReferenceType;
            // The categories control always cancels an open edit, while the other editors follow
            // UpdateImmediately in PostUpdateImmediatelyComplete.
            afCategories.IssueCancelIfEditing = true;

            // txtName space
            txtName.Validating += new CancelEventHandler(txtName_Validating);
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);

            // cmbReferenceStrength space
            cmbReferenceStrength.Validating += new CancelEventHandler(cmbReferenceStrength_Validating);
            cmbReferenceStrength.Commit += new CommitEventHandler(cmbReferenceStrength_Commit);
            cmbReferenceStrength.CancelEdit += new CancelEditEventHandler(cmbReferenceStrength_CancelEdit);

            // txtChildName space
            txtChildName.Validating += new CancelEventHandler(txtChildName_Validating);
            txtChildName.Commit += new CommitEventHandler(txtChildName_Commit);
            txtChildName.CancelEdit += new CancelEditEventHandler(txtChildName_CancelEdit);

            // txtParentName space
            txtParentName.Validating += new CancelEventHandler(txtParentName_Validating);
            txtParentName.Commit += new CommitEventHandler(txtParentName_Commit);
            txtParentName.CancelEdit += new CancelEditEventHandler(txtParentName_CancelEdit);

            // cmbAllowedParentElementTemplate
            cmbAllowedParentElementTemplate.Validating += new CancelEventHandler(cmbAllowedParentElementTemplate_Validating);
            cmbAllowedParentElementTemplate.Commit += new CommitEventHandler(cmbAllowedParentElementTemplate_Commit);
            cmbAllowedParentElementTemplate.CancelEdit += new CancelEditEventHandler(cmbAllowedParentElementTemplate_CancelEdit);

            // cmbAllowedChildElementTemplate
            cmbAllowedChildElementTemplate.Validating += new CancelEventHandler(cmbAllowedChildElementTemplate_Validating);
            cmbAllowedChildElementTemplate.Commit += new CommitEventHandler(cmbAllowedChildElementTemplate_Commit);
            cmbAllowedChildElementTemplate.CancelEdit += new CancelEditEventHandler(cmbAllowedChildElementTemplate_CancelEdit);

            // Chooses between writing each edit at once and deferring it to Save; the Commit and
            // Validating handlers branch on the resulting UpdateImmediately value.
            SetUpdateImmediately();

            // Cleared after all the setup so that nothing done while building the page leaves it
            // marked dirty.
            base.PageDirtyFlag = false;
        }
        /// <summary>
        /// Keeps the cancel-on-edit behavior of the six field editors in step with the write mode,
        /// so all six switch together whenever UpdateImmediately is settled.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            txtName.IssueCancelIfEditing                        = UpdateImmediately;
            txtParentName.IssueCancelIfEditing                  = UpdateImmediately;
            txtChildName.IssueCancelIfEditing                   = UpdateImmediately;
            cmbReferenceStrength.IssueCancelIfEditing           = UpdateImmediately;

            cmbAllowedParentElementTemplate.IssueCancelIfEditing    = UpdateImmediately;
            cmbAllowedChildElementTemplate.IssueCancelIfEditing     = UpdateImmediately;
        }

        #region private misc methods

        /// <summary>
        /// Shows the child-template combo and selects the object's current allowed child template,
        /// or null when none is set. Any exception is swallowed so a refresh never fails outright,
        /// and the finally block still restores the initializing state and cursor.
        /// </summary>
        private void SetAllowedChildElementTemplateField()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    cmbAllowedChildElementTemplate.Visible = true;
                    labelAllowedChildElementTemplate.Visible = cmbAllowedChildElementTemplate.Visible;

                    AFElementTemplate allowedChildElementTemplate = art.AllowedChildElementTemplate;

                    // A template missing from the list, for instance one that
                    // ValidTemplateReference filtered out of FillElementTemplateComboBoxes, is
                    // appended so the selection can still be shown; each template is added at most
                    // once because of the Contains check.
                    if (allowedChildElementTemplate != null)
                    {
                        // Always add the selected AFElementTemplate to the combo list.
                        if (!cmbAllowedChildElementTemplate.Items.Contains(allowedChildElementTemplate))
                            cmbAllowedChildElementTemplate.Items.Add(allowedChildElementTemplate);
                    }

                    // Also runs when the template is null, so the combo is reset rather than left
                    // on a stale choice.
                    cmbAllowedChildElementTemplate.AFSelection = allowedChildElementTemplate;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Mirrors SetAllowedChildElementTemplateField for the parent side: shows the combo and
        /// label, makes sure the current allowed parent template is in the list, and selects it,
        /// swallowing any exception.
        /// </summary>
        private void SetAllowedParentElementTemplateField()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    cmbAllowedParentElementTemplate.Visible = true;
                    labelAllowedParentElementTemplate.Visible = cmbAllowedParentElementTemplate.Visible;

                    AFElementTemplate allowedParentElementTemplate = art.AllowedParentElementTemplate;

                    if (allowedParentElementTemplate != null)
                    {
                        // Always add the selected AFElementTemplate to the combo list.
                        if (!cmbAllowedParentElementTemplate.Items.Contains(allowedParentElementTemplate))
                            cmbAllowedParentElementTemplate.Items.Add(allowedParentElementTemplate);
                    }

                    cmbAllowedParentElementTemplate.AFSelection = allowedParentElementTemplate;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Selects the combo entry that matches the object's Strength. The enum goes to a string,
        /// back through GetReferenceStrength, and then to its display text, which FindStringExact
        /// looks up among the items put there by FillReferenceStrengthsCombo. When no entry
        /// matches, FindStringExact returns -1 and the current selection is left unchanged.
        /// </summary>
        protected void SetReferenceStrengthField()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    AFReferenceStrength m = AFHelper.GetReferenceStrength(art.Strength.ToString());

                    int nIndex = cmbReferenceStrength.FindStringExact(AFHelper.ReferenceStrengthString(m));
                    if (nIndex >= 0)
                        cmbReferenceStrength.SelectedIndex = nIndex;
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }
        }
        #endregion  // private misc methods

        #region cmbAllowedChildElementTemplate Event Handlers

        /// <summary>
        /// Cancelling the edit throws away the user's choice by reloading the combo from the
        /// object.
        /// </summary>
        private void cmbAllowedChildElementTemplate_CancelEdit(object sender, EventArgs e)
        {
            SetAllowedChildElementTemplateField();
        }

        /// <summary>
        /// With UpdateImmediately off, the commit always succeeds and only sets the dirty flag, so
        /// Save writes the value later. With it on, a failed write reports CommitSuccessful false
        /// and leaves the control editing.
        /// </summary>
        private void cmbAllowedChildElementTemplate_Commit(object sender, CommitEventArgs e)
        {
            if (!cmbAllowedChildElementTemplate.Editing)
                return;

            if (!UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateAllowedChildElementTemplate(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Same decision as the Commit handler, except that a failed immediate write sets Cancel,
        /// which keeps focus on the combo until the user retries or cancels.
        /// </summary>
        private void cmbAllowedChildElementTemplate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!cmbAllowedChildElementTemplate.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateAllowedChildElementTemplate(true))
            {
                e.Cancel = true;
            }
        }

        #endregion cmbAllowedChildElementTemplate Event Handlers

        #region cmbAllowedParentElementTemplate Event Handlers

        /// <summary>
        /// Reloads the parent-template combo from the object, dropping the unsaved choice.
        /// </summary>
        private void cmbAllowedParentElementTemplate_CancelEdit(object sender, EventArgs e)
        {
            SetAllowedParentElementTemplateField();
        }

        /// <summary>
        /// A commit outside an edit does nothing; deferred mode marks the page dirty and reports
        /// success, and immediate mode passes on the result of the write.
        /// </summary>
        private void cmbAllowedParentElementTemplate_Commit(object sender, CommitEventArgs e)
        {
            if (!cmbAllowedParentElementTemplate.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateAllowedParentElementTemplate(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Cancels the focus change only when an immediate write of the parent template fails.
        /// </summary>
        private void cmbAllowedParentElementTemplate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!cmbAllowedParentElementTemplate.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateAllowedParentElementTemplate(true))
            {
                e.Cancel = true;
            }
        }

        #endregion cmbAllowedParentElementTemplate Event Handlers

		#region cmbReferenceStrength Event Handlers

		/// <summary>
		/// Puts the combo back on the stored strength.
		/// </summary>
		private void cmbReferenceStrength_CancelEdit(object sender, EventArgs e)
		{
			SetReferenceStrengthField();
		}

		/// <summary>
		/// Returns early unless the combo is editing, so refreshes made by the page itself never
		/// trigger a write.
		/// </summary>
		private void cmbReferenceStrength_Commit(object sender, CommitEventArgs e)
		{
			if (!cmbReferenceStrength.Editing)
				return;

			if (!UpdateImmediately)
			{
				base.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if (!UpdateReferenceStrength(true))
			{
				e.CommitSuccessful = false;
			}
		}

		/// <summary>
		/// In deferred mode Cancel is set to false and focus may move on; only a failed immediate
		/// write holds focus here.
		/// </summary>
		private void cmbReferenceStrength_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!cmbReferenceStrength.Editing)
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateReferenceStrength(true))
			{
				e.Cancel = true;
			}
		}
		#endregion cmbReferenceStrength Event Handlers

        #region txtParentName Event Handlers

        /// <summary>
        /// The stored parent name is copied back only when the object is valid; otherwise the typed
        /// text stays as it is.
        /// </summary>
        private void txtParentName_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFReferenceType))
            {
                txtParentName.Text = AFReferenceType.ParentName;
            }
        }

        /// <summary>
        /// Restores the child-name box from the object when there is a valid reference type.
        /// </summary>
        private void txtChildName_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFReferenceType))
            {
                txtChildName.Text = AFReferenceType.ChildName;
            }
        }

        /// <summary>
        /// Restores the name box from the stored name when there is a valid reference type.
        /// </summary>
        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFReferenceType))
            {
                txtName.Text = AFReferenceType.Name;
            }
        }
        /// <summary>
        /// Deferred mode marks the page dirty and reports success; immediate mode reports failure
        /// when UpdateParentName returns false.
        /// </summary>
        private void txtParentName_Commit(object sender, CommitEventArgs e)
		{
			if (!txtParentName.Editing)
				return;

			if (!UpdateImmediately)
			{
				base.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if (!UpdateParentName())
			{
				e.CommitSuccessful = false;
			}
		}

		/// <summary>
		/// A false result from UpdateParentName, meaning the write threw, cancels validation so
		/// focus stays on the box.
		/// </summary>
		private void txtParentName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!txtParentName.Editing)
				return;

			if (!UpdateImmediately)
			{
				base.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateParentName())
			{
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Writes the parent-name text to the object only when Changed reports a difference, and
		/// returns true even when there is no valid object to write to. The object name is read
		/// before the try so the error caption can be built after the failed write; on an exception
		/// DisplayRetryCancel is shown and false is returned.
		/// </summary>
		protected bool UpdateParentName()
		{
			bool bOkay = false;
            string strName = AFObjectName;

            try
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				AFReferenceType art = AFReferenceType;
				if (AFValid(art))
				{
					if (Changed(art.ParentName, txtParentName))
					{
						art.ParentName = txtParentName.Text;
					}
				}
				bOkay = true;
			}
			catch (Exception exc)
			{
				DisplayRetryCancel(txtParentName, GetCaption(strName), exc);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return bOkay;
		}
		#endregion txtParentName Event Handlers
        
        #region txtChildName Event Handlers

        /// <summary>
        /// Defers the change by marking the page dirty, or writes it at once through
        /// UpdateChildName and reports the result.
        /// </summary>
        private void txtChildName_Commit(object sender, CommitEventArgs e)
        {
            if (!txtChildName.Editing)
                return;

            if (!UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateChildName())
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Holds focus on the child-name box when an immediate write fails.
        /// </summary>
        private void txtChildName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!txtChildName.Editing)
                return;

            if (!UpdateImmediately)
            {
                base.PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateChildName())
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Child-name counterpart of UpdateParentName: it writes only a changed value, reports
        /// errors through DisplayRetryCancel with a caption built from the name read before the
        /// attempt, and returns false only when an exception was caught.
        /// </summary>
        protected bool UpdateChildName()
        {
            bool bOkay = false;
            string strName = AFObjectName;

            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    if (Changed(art.ChildName, txtChildName))
                    {
                        art.ChildName = txtChildName.Text;
                    }
                }
                bOkay = true;
            }
            catch (Exception exc)
            {
                DisplayRetryCancel(txtChildName, GetCaption(strName), exc);
            }
            finally
            {
                RestoreInitializingState();
                Cursor = Cursors.Default;
            }

            return bOkay;
        }
        #endregion txtChildName Event Handlers
        
        
        #region txtName Event Handlers

		/// <summary>
		/// Only an immediate write can fail the commit; deferred mode reports success after setting
		/// the dirty flag.
		/// </summary>
		private void txtName_Commit(object sender, CommitEventArgs e)
		{
			if (!txtName.Editing)
				return;

			if (!UpdateImmediately)
			{
				base.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if (!UpdateName())
			{
				e.CommitSuccessful = false;
			}
		}

		/// <summary>
		/// Cancels validation of the name box when the immediate rename throws.
		/// </summary>
		private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!txtName.Editing)
				return;

			if (!UpdateImmediately)
			{
				base.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateName())
			{
				e.Cancel = true;
			}
		}
		/// <summary>
		/// Renames the object when the box differs from the name read into strName at the start,
		/// and records the time of the last operation after a successful rename. Failures are shown
		/// through DisplayRetryCancel against the name box and yield false.
		/// </summary>
		protected bool UpdateName()
		{
			bool bOkay = false;
            string strName = AFObjectName;

            try
			{
				Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				AFReferenceType art = AFReferenceType;
				if (AFValid(art))
				{
					if (Changed(strName, txtName))
					{
						art.Name = txtName.Text;
                        AFOperations.SetLastOperationToNow();
                    }
				}
				bOkay = true;
			}
			catch (Exception exc)
			{
				DisplayRetryCancel(txtName, GetCaption(strName), exc);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}

			return bOkay;
		}
		#endregion txtName Event Handlers
		
        #region categories event handlers
        /// <summary>
        /// Refreshes the categories text only when the event came from afCategories and a reference
        /// type is loaded, so other senders or an empty page do nothing.
        /// </summary>
        protected void UpdateCategoriesField(object sender)
        {
            if (Object.Equals(sender, afCategories) && AFReferenceType != null)
                UpdateCategoriesText(afCategories, AFReferenceType.Categories);
        }

        private void categories_CancelEdit(object sender, EventArgs e)
        {
            UpdateCategoriesField(sender);
        }

        /// <summary>
        /// Opens an initializing scope that categories_DialogButtonPressed closes, so the two
        /// events must arrive as a pair or the saved state is never restored.
        /// </summary>
        private void categories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            SaveInitializingState(true);
        }

        /// <summary>
        /// Refreshes the text before restoring, so the refresh still falls inside the scope opened
        /// when the dialog button was pressed.
        /// </summary>
        private void categories_DialogButtonPressed(object sender, EventArgs e)
        {
            UpdateCategoriesField(sender);
            RestoreInitializingState();
        }

        /// <summary>
        /// Unlike the other editors, categories are written on validation whatever
        /// UpdateImmediately is; the database's reference-type categories are passed with the
        /// object's own collection, and a failed update cancels the focus change.
        /// </summary>
        private void afCategories_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

            if (AFReferenceType == null)
                return;

            if (!afCategories.Editing)
                return;

            // Dereferences Database, so this is reached only after the null check on
            // AFReferenceType above.
            bool bSuccessful = UpdateTheCategories(afCategories, AFReferenceType.Database.ReferenceTypeCategories, AFReferenceType.Categories);
            e.Cancel = !bSuccessful;
        }

        /// <summary>
        /// Writes the categories at commit time and passes the success of UpdateTheCategories on to
        /// CommitSuccessful.
        /// </summary>
        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            if (AFReferenceType == null)
                return;

            if( !afCategories.Editing )
                return;

            bool bSuccessful = UpdateTheCategories(afCategories, AFReferenceType.Database.ReferenceTypeCategories, AFReferenceType.Categories);

            e.CommitSuccessful = bSuccessful;
        }
        #endregion

        #region Update routines
        /// <summary>
        /// Updates the field in the AFReferenceType object.
        /// </summary>
        private bool UpdateAllowedChildElementTemplate(bool bDisplayException)
        {
            // Returns true when the write succeeds or when there is no valid object. With
            // bDisplayException true the error is shown and false is returned; with false, as from
            // Save, the exception is rethrown after the finally block runs.
            bool bOkay = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    // null is "Any"
                    AFElementTemplate allowedChildElementTemplate = cmbAllowedChildElementTemplate.AFSelection as AFElementTemplate;

                    // Anything that is not an AFElementTemplate, such as the Any label string put
                    // at index 0, becomes null through the as cast above and is written as the
                    // allowed child template.
                    art.AllowedChildElementTemplate = allowedChildElementTemplate;
                }
                bOkay = true;
            }
            catch (Exception exc)
            {
                if (bDisplayException)
                    DisplayRetryCancel(cmbReferenceStrength, GetCaption(AFObjectName), exc);
                else
                    throw;
            }
            finally
            {
                Cursor = Cursors.Default;
                RestoreInitializingState();
            }
            return bOkay;
        }
        /// <summary>
        /// Updates the field in the AFReferenceType object.
        /// </summary>
        private bool UpdateAllowedParentElementTemplate(bool bDisplayException)
        {
            bool bOkay = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    // null is "Any"
                    AFElementTemplate allowedParentElementTemplate = cmbAllowedParentElementTemplate.AFSelection as AFElementTemplate;

                    // Writes the parent-side selection, with a non-template item such as the Any
                    // label becoming null through the as cast.
                    art.AllowedParentElementTemplate = allowedParentElementTemplate;
                }
                bOkay = true;
            }
            catch (Exception exc)
            {
                // Save passes false so the exception reaches its caller; interactive handlers pass
                // true to show a retry dialog and get false back.
                if (bDisplayException)
                    DisplayRetryCancel(cmbReferenceStrength, GetCaption(AFObjectName), exc);
                else
                    throw;
            }
            finally
            {
                Cursor = Cursors.Default;
                RestoreInitializingState();
            }
            return bOkay;
        }

        /// <summary>
        /// Updates the field in the AFReferenceType object.
        /// </summary>
        protected bool UpdateReferenceStrength(bool bDisplayException)
        {
            // Reads the strength from the selected item's display text and assigns it only when it
            // differs from the current Strength, so an unchanged selection causes no write.
            bool bOkay = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                AFReferenceType art = AFReferenceType;
                if (AFValid(art))
                {
                    AFReferenceStrength newValue = AFHelper.GetReferenceStrength(cmbReferenceStrength.SelectedItem as string);

                    if (art.Strength != newValue)
                        art.Strength = newValue;
                }
                bOkay = true;
            }
            catch (Exception exc)
            {
                if (bDisplayException)
                    DisplayRetryCancel(cmbReferenceStrength, GetCaption(AFObjectName), exc);
                else
                    throw;
            }
            finally
            {
                Cursor = Cursors.Default;
                RestoreInitializingState();
            }
            return bOkay;
        }
        #endregion
		#region public/protected methods
		/// <summary>
		/// Runs only when the page is dirty, and writes every field from the controls in a fixed
		/// order. Before each step mSetFocusControl is set to that field's control, so when a step
		/// throws it still names the control in use while the finally block calls
		/// ResetControlFocus. A failed Validate(true) returns false without calling base.Save,
		/// though the finally block still runs.
		/// </summary>
		public override bool Save()
		{
			if (IsDirty)
			{
                try
                {
                    SaveInitializingState(true);

                    if (!(Validate(true)))
                        return false;

                    AFReferenceType refType = AFReferenceType;
                    if (AFValid(refType))
                    {
                        mSetFocusControl = txtName;
                        if (Changed(refType.Name, txtName))
                        {
                            refType.Name = txtName.Text;
                            AFOperations.SetLastOperationToNow();
                        }

                        mSetFocusControl = txtChildName;
                        if (Changed(refType.ChildName, txtChildName))
                        {
                            refType.ChildName = txtChildName.Text;
                        }
                        mSetFocusControl = txtParentName;
                        if (Changed(refType.ParentName, txtParentName))
                        {
                            refType.ParentName = txtParentName.Text;
                        }

                        // Categories are written here only while the control is still editing; the
                        // text is refreshed only after UpdateCategories reports success.
                        if (afCategories.Editing)
                        {
                            mSetFocusControl = afCategories;
                            if (UpdateCategories(afCategories, refType.Categories, true))
                                UpdateCategoriesText(afCategories, refType.Categories);
                        }

                        mSetFocusControl = cmbReferenceStrength;
                        // Passing false makes these three calls rethrow instead of showing
                        // dialogs, so a failure aborts Save.
                        UpdateReferenceStrength(false);
                        mSetFocusControl = cmbAllowedParentElementTemplate;
                        UpdateAllowedParentElementTemplate(false);
                        mSetFocusControl = cmbAllowedChildElementTemplate;
                        UpdateAllowedChildElementTemplate(false);

                        // Reached only when every step succeeded, which clears the marker before
                        // the finally block runs.
                        mSetFocusControl = null;
                    }
                }
				catch (Exception)
				{
					throw;
				}
                finally
                {
                    ResetControlFocus();

                    RestoreInitializingState();
                }
			}

			// Reached both when nothing was dirty and after all fields were written.
			return base.Save();
		}

        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Object AFObject
        {
            get { return AFReferenceType; }

            // A value that is not a valid reference type is ignored and the current object stays
            // bound.
            set
            {
                AFReferenceType ar = value as AFReferenceType;
                if (AFValid(ar))
                    AFReferenceType = ar;
            }
        }

        /// <summary>
        /// Empties the editors before a refill. The two template combos are left holding only the
        /// Any label, and the strength combo is emptied for FillReferenceStrengthsCombo to
        /// repopulate.
        /// </summary>
        protected override void ClearFields()
        {
            txtName.Text = String.Empty;
            afCategories.Reset();
            cmbReferenceStrength.Items.Clear();

            // labeled Any
            IntializeComboBox(cmbAllowedParentElementTemplate, Properties.Resources.LABEL_Any);
            IntializeComboBox(cmbAllowedChildElementTemplate, Properties.Resources.LABEL_Any);
        }

        /// <summary>
        /// Rejects invalid templates and those whose instance type is AFCase or AFTransfer, so
        /// neither combo offers such a template.
        /// </summary>
        private static bool ValidTemplateReference(AFElementTemplate template)
        {
            if (!AFValid(template))
                return false;

            if (template.InstanceType == typeof(OSIsoft.AF.Analysis.AFCase))
                return false;

            if (template.InstanceType == typeof(OSIsoft.AF.EventFrame.AFTransfer))
                return false;

            return true;
        }
        /// <summary>
        /// Rebuilds both template lists from scratch with the same filtered templates in
        /// enumeration order, then puts the Any label at index 0 of each. When templates is null
        /// the result is a list holding only Any.
        /// </summary>
        protected void FillElementTemplateComboBoxes(AFElementTemplates templates)
        {
            cmbAllowedParentElementTemplate.Items.Clear();
            cmbAllowedChildElementTemplate.Items.Clear();

            if (templates != null)
            {
                cmbAllowedParentElementTemplate.PrepareSort(templates);

                foreach (AFElementTemplate template in templates)
                {
                    if (ValidTemplateReference(template))
                    {
                        cmbAllowedParentElementTemplate.Items.Add(template);
                        cmbAllowedChildElementTemplate.Items.Add(template);
                    }
                }
            }

            cmbAllowedParentElementTemplate.Items.Insert(0, Properties.Resources.LABEL_Any);
            cmbAllowedChildElementTemplate.Items.Insert(0, Properties.Resources.LABEL_Any);
        }

        /// <summary>
        /// Reloads every control from the bound object. The template lists must be filled before
        /// the Set...Field calls, because filling clears the items those calls may append to;
        /// likewise the strength combo is filled before SetReferenceStrengthField searches it.
        /// Exceptions are swallowed, and the finally block applies the read-only state even after
        /// an early return for a missing object.
        /// </summary>
        protected override void FillInFields()
        {
            //  if in the Initializing state don't bother
            if (Initializing)
                return;

            try
            {
                SaveInitializingState(true);

                AFReferenceType art = mAFObject as AFReferenceType;

                // Clearing comes first so a null object leaves the page empty instead of showing
                // the previous object's values.
                ClearFields();
                if (art == null)
                    return;

                txtName.Text = art.Name;
                txtChildName.Text = art.ChildName;
                txtParentName.Text = art.ParentName;

                afCategories.AFObject = art;

                AFElementTemplates elementTemplates = art.Database.ElementTemplates;
                FillElementTemplateComboBoxes(elementTemplates);

                SetAllowedChildElementTemplateField();
                SetAllowedParentElementTemplateField();
                UpdateCategoriesText(afCategories, CategoriesListDlg.GetCategoriesString(art));

                AFHelper.FillReferenceStrengthsCombo(cmbReferenceStrength, art.Strength);
                SetReferenceStrengthField();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The controls become read-only when the page is read-only or security forbids
                // writing, whichever applies.
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                RestoreInitializingState();
            }
        }

		/// <summary>
		/// Locks or unlocks all seven editors together; the security link stays active.
		/// </summary>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			txtName.ReadOnly = bReadOnly;
			txtChildName.ReadOnly = bReadOnly;
			txtParentName.ReadOnly = bReadOnly;

			cmbAllowedParentElementTemplate.ReadOnly = bReadOnly;
			cmbAllowedChildElementTemplate.ReadOnly = bReadOnly;
			cmbReferenceStrength.ReadOnly = bReadOnly;

			afCategories.ReadOnly = bReadOnly;
		}
		#endregion public/protected methods
		#region public properties
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFReferenceType AFReferenceType
        {
            get
            {
                return mAFObject as AFReferenceType;
            }
            // Detaches from the old object's events before the swap and attaches to the new one
            // afterwards, so events from the previous object stop reaching this page.
            // IgnoreBaseUpdateLoad is set only for the base assignment, and fields are filled now
            // only when a window handle exists.
            set
            {
                RemoveAllAFEvents();

                IgnoreBaseUpdateLoad = true;

                base.AFObject = value;

                if (IsHandleCreated)
                {
                    FillInFields();
                }
                else
                {
                    // With no handle yet, filling waits for OnLoad, which checks this flag.
                    CallFillInFields = true;
                }

                AddObjectEvent(mAFObject);

                base.IgnoreBaseUpdateLoad = false;
            }
        }
        #endregion
		#region UI event handlers
        /// <summary>
        /// Set when the object was bound before the page had a handle, and cleared once OnLoad has
        /// done the pending fill.
        /// </summary>
        private bool CallFillInFields { get; set; }
        /// <summary>
        /// The flag is cleared before filling, so the deferred fill runs at most once per binding.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
                base.OnLoad(e);
            if (CallFillInFields)
                {
                    CallFillInFields = false;
                FillInFields();
                }
        }
        /// <summary>
        /// Form Control event handler for selected index change event.
        /// </summary>
        private void cmbReferenceStrength_SelectedIndexChanged(object sender, EventArgs e)
        {
            AFReferenceStrength refStrength = AFHelper.GetReferenceStrength(cmbReferenceStrength.SelectedItem as string);
        }
        #endregion

        /// <summary>
        /// Opens security editing for the bound object with the page's current read-only state.
        /// </summary>
        private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AFOperations.EditSecurity(this, this.AFObject, ReadOnlyState);
        }
        /// <summary>
        /// Lays out the page for translated text in two columns. For the main labels the widest
        /// width plus right margin decides where the editors start; for example label1.Left 10 and
        /// a widest label of 80 with margin 3 put the editors at 93, and with Right 400 and
        /// txtName's right margin 3 each editor is 397 - 93 = 304 wide.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            List<Control> labels = new List<Control>()
            {
                label11,
                label8,
                label9,
                label10,
            };

            List<Control> textBoxes = new List<Control>()
            {
                txtName,
                txtChildName,
                txtParentName,
                afCategories,
                cmbReferenceStrength
            };

            int maxLabelWidth = 0;
            foreach (Control ctrl in labels)
            {
                ctrl.Left = label1.Left;

                int nNewMaxWidth = ctrl.Width + ctrl.Margin.Right;

                if (maxLabelWidth < nNewMaxWidth)
                    maxLabelWidth = nNewMaxWidth;
            }

            // Every resized control ends at this same right edge, so the editors line up on both
            // sides.
            int nRight = Right - txtName.Margin.Right;
            foreach (Control ctrl in textBoxes)
            {
                ctrl.Left = label1.Left + maxLabelWidth;
                ctrl.Width = nRight - ctrl.Left;
            }

            labelAllowedParentElementTemplate.Left = label1.Left;
            labelAllowedChildElementTemplate.Left = label1.Left;
            // The template combos get their own column, set by the wider of the two template
            // labels plus the child label's right margin, since those labels can be longer than
            // the main labels.
            int nNewLeft = Math.Max(labelAllowedParentElementTemplate.Width, labelAllowedChildElementTemplate.Width) + labelAllowedChildElementTemplate.Margin.Right;
            cmbAllowedParentElementTemplate.Left = label1.Left + nNewLeft;
            cmbAllowedChildElementTemplate.Left = label1.Left + nNewLeft;
            cmbAllowedParentElementTemplate.Width = nRight - cmbAllowedParentElementTemplate.Left;
            cmbAllowedChildElementTemplate.Width = nRight - cmbAllowedChildElementTemplate.Left;

            // The security link is aligned under the template combos.
            linkSecurity.Left = cmbAllowedChildElementTemplate.Left;
        }
    }
    #endregion
}
