namespace OSIsoft.AF.UI.PropertyPage
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using OSIsoft.AF;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.UnitsOfMeasure;
    using OSIsoft.AF.UI.Properties;

    /// <summary>
    /// This is the AF User Control for viewing/setting general UOM properties.
    /// </summary>
    public partial class AFGeneralUOMPage : AFPropertyPage
    {
        #region Protected Members

        /// <summary>
        /// Last Reference UOM.
        /// </summary>
        protected UOM mLastReferenceUOM;

        #endregion Protected Members

        #region Private Constants

        /// <summary>
        /// This is the vertical gap in pixels used when groups are moved or the minimum height is
        /// reduced.
        /// </summary>
        private const int PADDING = 8;
        private const int OFFSET_1 = 3;
        private const int OFFSET_2 = 6;

        #endregion Private Constants

        #region Public Members

        /// <summary>
        /// Constructor.
        /// </summary>
        public AFGeneralUOMPage()
            : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Setting the Help File and Topic
            HelpFile = @"AF.chm";
            HelpTopic = @"GUID-B32966E1-CD94-45E6-B87D-F47B06B6FA7A.html";

            // Put the two panels on top of each other.
            panelFormula.Location = panelSimple.Location;
            // The panels occupy the same rectangle, so toggling Visible swaps one for the other.
            panelFormula.Size = panelSimple.Size;

            // ----------------------------------- Set up the events ---------------------

            // The validating and commit events that are used for the help
            // field updates.
            txtName.Validating += txtName_Validating;
            txtName.Commit += txtName_Commit;

            txtDescription.Validating += txtDescription_Validating;
            txtDescription.Commit += txtDescription_Commit;

            txtAbbreviation.Validating += txtAbbreviation_Validating;
            txtAbbreviation.Commit += txtAbbreviation_Commit;

            // Now listen for Validating events in case the user double clicks without selecting any items in the Combo.
            cmbReferenceUOM.Validating += cmbReferenceUOM_Validating;
            cmbReferenceUOM.Commit += cmbReferenceUOM_Commit;
            cmbReferenceUOM.CancelEdit += cmbReferenceUOM_CancelEdit;

            // Well lets go add simple factor processing

            txtSimpleFactor.Validating += formula_Validating;
            txtSimpleFactor.Commit += formula_Commit;

            // Well lets go add simple offset processing

            txtSimpleOffset.Validating += formula_Validating;
            txtSimpleOffset.Commit += formula_Commit;

            txtFormulaFrom.Validating += formula_Validating;
            txtFormulaFrom.Commit += formula_Commit;

            txtFormulaTo.Validating += formula_Validating;
            txtFormulaTo.Commit += formula_Commit;

            // The cancel events that are used for when a form is active
            // and an event processed comes in it.
            txtName.CancelEdit += txtName_CancelEdit;
            txtDescription.CancelEdit += txtDescription_CancelEdit;
            txtAbbreviation.CancelEdit += txtAbbreviation_CancelEdit;
            txtSimpleFactor.CancelEdit += txtSimpleFactor_CancelEdit;
            txtSimpleOffset.CancelEdit += txtSimpleOffset_CancelEdit;
            txtFormulaFrom.CancelEdit += txtFormulaFrom_CancelEdit;
            txtFormulaTo.CancelEdit += txtFormulaTo_CancelEdit;

            SetUpdateImmediately();

            // The two radio buttons are laid out by AdjustTheControlsForLocalization, and only
            // when they overlap.
            AddExcludedFromLayoutAdjustmentControl(radioSimple);
            AddExcludedFromLayoutAdjustmentControl(radioFormula);
            // The group column width is kept in user settings under the UOMGroup identity name,
            // defaulting to 150.
            gridMappings.Columns[0].Width = UserSettings.GetInt(BaseRegistryString, AFIdentity.UOMGroup.ToString(), 150);
            gridMappings.ColumnWidthChanged += gridMappings_ColumnWidthChanged;
        }

        private void gridMappings_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            UserSettings.SaveInt(BaseRegistryString, AFIdentity.UOMGroup.ToString(), this.gridMappings.Columns[0].Width);
        }

        /// <summary>
        /// Fires when the enabled status of the get view control changes. Use this to control the colors of
        /// the dgv uom group mapping since it's visually easier to comprehend.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void gridMappings_EnabledChanged(object sender, EventArgs e)
        {
            // Update in readonly mode. 

            if (!this.grpUOMGroupMappings.Enabled)
            {
                // When the group is disabled, it is enabled again, but the grid is made read-only
                // and greyed. Setting Enabled here raises this event again; that second pass skips
                // this block because the group is then enabled.
                this.gridMappings.ReadOnly = true;
                this.gridMappings.ClearSelection();
                this.grpUOMGroupMappings.Enabled = true;
                this.grpUOMGroupMappings.ForeColor = SystemColors.ControlDark; // Set the title 'mapped to' grey - this simulates the disabled text look
                this.gridMappings.ForeColor = SystemColors.ControlText;
                this.gridMappings.EnableHeadersVisualStyles = false;
                this.gridMappings.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Control; // Make the column headers background grey
                // Cells selected later still look the same as unselected ones.
                this.gridMappings.DefaultCellStyle.SelectionBackColor = SystemColors.Control; // Once we clear the selection, make sure none come back - makes it grey
                this.gridMappings.DefaultCellStyle.BackColor = SystemColors.Control;
            }

            // Make sure the dropdown controls match the readonly mode of the grid.

            if (this.gridMappings.Columns.Count > 0)
            {
                var readOnly = this.gridMappings.ReadOnly;

                // When read-only, the combo cells lose their drop-down arrow
                // (DisplayStyle.Nothing) and cannot be edited.
                this.gridMappings.Columns[1].ReadOnly = readOnly;

                var displayStyle = readOnly ? DataGridViewComboBoxDisplayStyle.Nothing : DataGridViewComboBoxDisplayStyle.ComboBox;

                foreach (DataGridViewRow row in this.gridMappings.Rows)
                {
                    var cell = row.Cells[1] as DataGridViewComboBoxCell;

                    if (cell != null)
                    {
                        cell.DisplayStyle = displayStyle;
                        cell.ReadOnly = readOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.SizeChanged" /> event.
        /// </summary>
        /// <param name="e">Provides data for the SizeChanged event.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Initializing)
            {
                return;
            }

            // A resize only flags general work; DoGeneralWork then requests the layout adjustment.
            GeneralWorkRequired = true;
        }

        /// <summary>
        /// Perform any work that may be needed when the AFObject is modified.
        /// </summary>
        protected override void DoGeneralWork()
        {
            // Always do this. Any logic may be added to these methods
            // it is best to call the Base implementation first.
            base.DoGeneralWork();

            if (!AutoLayoutChildren)
            {
                return;
            }

            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Do the work of positioning the controls if needed.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            // Always do this. Any logic may be added to these methods
            // it is best to call the Base implementation first.
            base.AdjustTheControlsForLocalization();

            if (!AutoLayoutChildren)
            {
                return;
            }

            if (Initializing)
            {
                return;
            }

            try
            {
                // Initializing is set back to false, not to a saved value; the early return above
                // means it was false on entry.
                Initializing = true;

                this.SuspendLayout();

                try
                {
                    // This page has two radio buttons which need
                    // to be separated only if they overlap.

                    Control[] controls = { radioSimple, radioFormula };

                    if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
                    {
                        DrawingHelper.LayoutControlsHorizontal(controls, -1, true);
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                this.ResumeLayout();

                Initializing = false;
            }
        }

        /// <summary>
        /// Called after the UpdateImmediately property done being updated.
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            // Always do this. Any logic may be added to these methods
            // it is best to call the Base implementation first.
            base.PostUpdateImmediatelyComplete();

            // The edit controls only issue cancels while editing
            // when the page updates immediately.
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
            txtAbbreviation.IssueCancelIfEditing = UpdateImmediately;
            txtSimpleFactor.IssueCancelIfEditing = UpdateImmediately;
            txtSimpleOffset.IssueCancelIfEditing = UpdateImmediately;
            txtFormulaFrom.IssueCancelIfEditing = UpdateImmediately;
            txtFormulaTo.IssueCancelIfEditing = UpdateImmediately;

            cmbReferenceUOM.IssueCancelIfEditing = UpdateImmediately;
        }

        /// <summary>
        /// Called when:
        ///     New control is loaded from FillInFields
        ///     after update with AFQuery Result in Object_Changed event
        ///     When LastReferenceUOM is not the current RefUOM for this UOM.
        /// </summary>
        protected void SetReferenceUOMField()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                UOM ouom = UOM;

                if (AFValid(ouom))
                {
                    // The stored reference is selected only once the combo has been filled. With
                    // no reference, the current selection is left as it is.
                    if (ouom.RefUOM != null && cmbReferenceUOM.Items.Count > 0)
                        cmbReferenceUOM.SelectedItem = ouom.RefUOM;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Fires when the current changes of the cmbReferenceUOM are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void cmbReferenceUOM_CancelEdit(object sender, EventArgs e)
        {
            SetReferenceUOMField();
        }

        /// <summary>
        /// Fires when the current changes of the cmbReferenceUOM are committed.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void cmbReferenceUOM_Commit(object sender, CommitEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!cmbReferenceUOM.Editing)
                return;

            // Without immediate update, the edit is accepted and only marks the page dirty; Save
            // writes it. With immediate update, a failed write refuses the commit, so the field
            // keeps focus.
            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateReferenceUOM(true))
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Fires when the current changes of the cmbReferenceUOM are validating.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void cmbReferenceUOM_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!cmbReferenceUOM.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateReferenceUOM(true))
                e.Cancel = true;
        }

        /// <summary>
        /// Fires when the current changes of the txtFormulaTo are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtFormulaTo_CancelEdit(object sender, System.EventArgs e)
        {
            // RefreshSimpleFormula restores both formula texts and also resets the radio to match
            // the stored formula.
            if (AFValid(UOM))
                RefreshSimpleFormula(UOM);
        }

        /// <summary>
        /// Fires when the current changes of the txtFormulaFrom are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtFormulaFrom_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                RefreshSimpleFormula(UOM);
        }

        /// <summary>
        /// Fires when the current changes of the txtSimpleOffset are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtSimpleOffset_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                txtSimpleOffset.Text = UOM.RefOffset.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Fires when the current changes of the txtSimpleFactor are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtSimpleFactor_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                txtSimpleFactor.Text = UOM.RefFactor.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Fires when the current changes of the txtAbbreviation are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtAbbreviation_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                txtAbbreviation.Text = UOM.Abbreviation;
        }

        /// <summary>
        /// Fires when the current changes of the txtDescription are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtDescription_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                txtDescription.Text = UOM.Description;
        }

        /// <summary>
        /// Fires when the current changes of the txtName are cleared.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtName_CancelEdit(object sender, System.EventArgs e)
        {
            if (AFValid(UOM))
                txtName.Text = UOM.Name;
        }

        /// <summary>
        /// Fires when the current changes of the txtSimple are committed.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void formula_Commit(object sender, CommitEventArgs e)
        {
            // Four text boxes share this handler, so the sender decides which one is checked for
            // editing.
            IGridControl gridControl = sender as IGridControl;

            // First test the editing... and there may be more than one
            // control we are hooked up to.
            if (gridControl == null || !gridControl.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateReferenceUOM(false))
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Fires when the current changes of the txtSimple are validating.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void formula_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IGridControl gridControl = sender as IGridControl;

            // First test the editing... and there may be more than one
            // control we are hooked up to.
            if (gridControl == null || !gridControl.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateReferenceUOM(false))
                e.Cancel = true;
        }

        #endregion Public Members

        #region Protected Properties

        /// <summary>
        /// Gets or sets the last reference UOM.
        /// </summary>
        protected UOM LastReferenceUOM
        {
            get
            {
                return mLastReferenceUOM;
            }
            set
            {
                mLastReferenceUOM = value;
            }
        }

        /// <summary>
        /// This updates the UOM objects/fields based on he controls values.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        protected bool UpdateFormulaFields()
        {
            // In formula mode this only rewrites txtFormulaFrom and the "to" label; the UOM object
            // itself is changed in Save. It returns false without doing anything while
            // initializing, when the formula radio is not checked, or for a canonical unit.
            bool bntn = false;

            // If we are initializing or the formula ratio button isn't checked or
            // this is a Canonical UOM then return false from this function.
            if (Initializing || !radioFormula.Checked || IsCanonicalUOM)
                return false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                UOM ouom = UOM;

                if (AFValid(ouom))
                {
                    UOM osrcUom = ReferenceUOM;
                    if (!AFValid(osrcUom))
                        throw new InvalidOperationException(Resources.ERR_InvalidReferenceUOM);

                    UOM oLastRefUOM = LastReferenceUOM;

                    if (oLastRefUOM == null || !AFValid(oLastRefUOM))
                        oLastRefUOM = ouom.RefUOM;

                    // The new reference is recorded before the text is rewritten, so the next
                    // reference change rewrites from this unit's names. Until then, the unit's
                    // stored RefUOM is the source.
                    LastReferenceUOM = osrcUom;

                    string sLastName = oLastRefUOM.Name;
                    string sLastAbbr = oLastRefUOM.Abbreviation;
                    // The longer of name and abbreviation is replaced first, so the shorter one
                    // cannot break up the longer one. Example: with name "meter" and abbreviation
                    // "m", replacing "m" first would turn "meter" into "fteter"; with the longer
                    // first it becomes "ft".
                    if (sLastAbbr.Length > sLastName.Length)
                    {
                        string stemp = sLastName;
                        sLastName = sLastAbbr;
                        sLastAbbr = stemp;
                    }

                    string sNewAbbr = osrcUom.Abbreviation;

                    labelFormulaTo.Text = string.Format(CultureInfo.CurrentCulture, Resources.LABEL_UOMFormula, sNewAbbr);

                    // String.Replace is ordinal and case-sensitive and replaces every occurrence,
                    // including ones inside other words. An empty old value makes Replace throw
                    // ArgumentException, which is caught below and shown.
                    txtFormulaFrom.Text = txtFormulaFrom.Text.Replace(sLastName, sNewAbbr);
                    txtFormulaFrom.Text = txtFormulaFrom.Text.Replace(sLastAbbr, sNewAbbr);
                }

                bntn = true;
            }
            catch (Exception cause)
            {
                this.DisplayErrorMessage(GetCaption(AFObjectName), cause);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bntn;
        }

        /// <summary>
        /// This updates the UOM objects/fields based on the controls values.
        /// </summary>
        /// <param name="bReferenceUOMChanged"></param>
        /// <returns>Returns true if successful.</returns>
        protected bool UpdateReferenceUOM(bool bReferenceUOMChanged)
        {
            bool bntn = false;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);

                UOM ouom = UOM;

                if (AFValid(ouom))
                {
                    if (radioSimple.Checked)
                    {
                        // Get the factor and offset for the Simple radio button.
                        double dfactor = Convert.ToDouble(txtSimpleFactor.Text, CultureInfo.CurrentCulture);
                        double doffset = Convert.ToDouble(txtSimpleOffset.Text, CultureInfo.CurrentCulture);
                        UOM oreferenceUom = ReferenceUOM;
                        if (!AFValid(oreferenceUom))
                            oreferenceUom = null;

                        if (oreferenceUom != null)
                            ouom.Update(oreferenceUom, dfactor, doffset);
                        else
                            throw new InvalidOperationException(Resources.ERR_InvalidReferenceUOM);
                    }
                    else if (radioFormula.Checked)
                    {
                        // The formula fields are rewritten, then the formula is written to the
                        // UOM.
                        UpdateFormulaFields();
                        UOM oreferenceUom = ReferenceUOM;
                        if (oreferenceUom == null)
                            throw new InvalidOperationException(Resources.ERR_InvalidReferenceUOM);
                        ouom.UpdateFormula(oreferenceUom, txtFormulaFrom.Text, txtFormulaTo.Text);
                    }
                }

                bntn = true;
            }

            // Essentially we cannot move off of this field and show the add
            // control to allow this to get committed.
            catch (Exception cause)
            {
                // The retry/cancel prompt is tied to the reference combo, even when the error came
                // from the factor or offset text.
                this.DisplayRetryCancel(cmbReferenceUOM, GetCaption(AFObjectName), cause);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bntn;
        }

        /// <summary>
        /// Fires when the current changes of the txtAbbreviation are committed.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtAbbreviation_Commit(object sender, CommitEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtAbbreviation.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateAbbreviation())
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Fires when the current changes of the txtAbbreviation are validating.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtAbbreviation_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtAbbreviation.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateAbbreviation())
                e.Cancel = true;
        }

        /// <summary>
        /// This updates the UOM objects/fields based on the controls values.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        protected bool UpdateAbbreviation()
        {
            bool bntn = false;

            // Save the name at the beginning in case it was committed
            // and failed.
            string sobjectName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                UOM ouom = UOM;

                if (AFValid(ouom) && Changed(ouom.Abbreviation, txtAbbreviation))
                    ouom.Abbreviation = txtAbbreviation.Text;

                bntn = true;
            }

            // Essentially we cannot move off of this field and show the add
            // control to allow this to get committed.
            catch (Exception cause)
            {
                this.DisplayRetryCancel(txtAbbreviation, this.GetCaption(sobjectName), cause);
            }

            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bntn;
        }

        /// <summary>
        /// Fires when the current changes of the txtName are committed.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtName.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateName())
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Fires when the current changes of the txtName are validating.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtName.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateName())
                e.Cancel = true;
        }

        /// <summary>
        /// Fires when the current changes of the txtDescription are committed.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateDescription())
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Fires when the current changes of the txtDescription are validating.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // First test the editing... this could occur in the
            // clear fields function while not editing it.

            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateDescription())
                e.Cancel = true;
        }

        #endregion Protected Properties

        #region Private Events

        /// <summary>
        /// Fires when the uom to data reference field cell enters.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void gridMappings_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on a header give a row or column index of -1.
            bool inRange = e.RowIndex != -1 && e.ColumnIndex != -1;
            var dgv = sender as DataGridView;

            if (inRange && dgv.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
            {
                // Starting the edit and dropping the list opens the choices with a single click.
                dgv.BeginEdit(true);

                var cb = dgv.EditingControl as ComboBox;

                if (cb != null)
                {
                    cb.DroppedDown = true;
                }
            }
        }

        /// <summary>
        /// Fires when the uom to data reference field cell's dirty state changes.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void gridMappings_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.gridMappings.IsCurrentCellDirty)
            {
                // Committing as soon as the cell is dirty makes CellValueChanged fire when the
                // user picks an item, not when the user leaves the cell.
                this.gridMappings.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Fires when the uom to data reference field cell value changes.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void gridMappings_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Mapping edits are never written immediately, even when UpdateImmediately is set;
            // they are written in Save.
            PageDirtyFlag = true;
        }

        #endregion Private Events

        #region Protected Methods

        /// <summary>
        /// This updates the UOM objects/fields based on he controls values.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        protected bool UpdateName()
        {
            bool bntn = false;

            // Save the name at the beginning in case it was committed
            // and failed.
            string sobjectName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                UOM ouom = UOM;

                // The name captured before the try is used both for this comparison and for the
                // error caption.
                if (AFValid(ouom) && Changed(sobjectName, txtName))
                {
                    ouom.Name = txtName.Text;

                    AFOperations.SetLastOperationToNow();
                }

                bntn = true;
            }

            // Essentially we cannot move off of this field and show the add
            // control to allow this to get committed.
            catch (Exception cause)
            {
                this.DisplayRetryCancel(txtName, this.GetCaption(sobjectName), cause);
            }

            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bntn;
        }

        /// <summary>
        /// This updates the UOM objects/fields based on the controls values.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        protected bool UpdateDescription()
        {
            bool bntn = false;

            // Save the name at the beginning in case it was committed
            // and failed.
            string sobjectName = AFObjectName;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                UOM ouom = UOM;

                if (AFValid(ouom) && Changed(ouom.Description, txtDescription))
                    ouom.Description = txtDescription.Text;

                bntn = true;
            }

            // Essentially we cannot move off of this field and show the add
            // control to allow this to get committed.
            catch (Exception cause)
            {
                this.DisplayRetryCancel(txtDescription, this.GetCaption(sobjectName), cause);
            }

            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }

            return bntn;
        }

        /// <summary>
        /// Gets the reference UOM currently specified in the select from combo box.
        /// If there is nothing selected or the uom is unavailable then null will be returned.
        /// </summary>
        protected UOM ReferenceUOM
        {
            get
            {
                UOM uom = null;

                if (cmbReferenceUOM.SelectedIndex >= 0)
                    uom = cmbReferenceUOM.AFSelection as UOM;

                if (!AFValid(uom))
                    uom = null;

                return uom;
            }
        }
        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Saves the edits made to the AFObject to the PIServer.
        /// </summary>
        /// <returns>True if the save completed.</returns>
        public override bool Save()
        {
            // A clean page skips all writes, but base.Save still runs.
            if (IsDirty)
            {
                try
                {
                    // Set the save initialized to true
                    // The user control from stopping when a value is changed
                    // because we have to update other fields.
                    SaveInitializingState(true);

                    // If validation fails, the method returns before any UOM property is written;
                    // the finally block still restores state.
                    if (!this.Validate(true))
                        return false;

                    // Refresh the uom and assign the fields as we need them.

                    UOM ouom = UOM;

                    // mSetFocusControl is set before each step, so when a step throws it names the
                    // field that step came from.
                    if (AFValid(ouom))
                    {
                        // Update the simple

                        mSetFocusControl = txtName;
                        // As in UpdateName, SetLastOperationToNow runs only when the name actually
                        // changes.
                        if (Changed(ouom.Name, txtName))
                        {
                            ouom.Name = txtName.Text;

                            // Set the last data pipe operation to now.

                            AFOperations.SetLastOperationToNow();
                        }

                        mSetFocusControl = txtDescription;
                        if (Changed(ouom.Description, txtDescription))
                            ouom.Description = txtDescription.Text;

                        mSetFocusControl = txtAbbreviation;
                        if (Changed(ouom.Abbreviation, txtAbbreviation))
                            ouom.Abbreviation = txtAbbreviation.Text;

                        // A canonical unit has no reference unit, so no conversion is written for
                        // it.
                        if (!IsCanonicalUOM)
                        {
                            if (radioSimple.Checked)
                            {
                                // Get the factor and offset for the Simple radio button.
                                mSetFocusControl = txtSimpleFactor;
                                double dfactor = Convert.ToDouble(txtSimpleFactor.Text, CultureInfo.CurrentCulture);
                                mSetFocusControl = txtSimpleOffset;
                                double doffset = Convert.ToDouble(txtSimpleOffset.Text, CultureInfo.CurrentCulture);
                                mSetFocusControl = cmbReferenceUOM;
                                UOM oreferenceUom = ReferenceUOM;
                                if (!AFValid(oreferenceUom))
                                    oreferenceUom = null;

                                if (oreferenceUom != null)
                                    ouom.Update(oreferenceUom, dfactor, doffset);
                                else
                                    throw new InvalidOperationException(Resources.ERR_InvalidReferenceUOM);
                            }
                            else if (radioFormula.Checked)
                            {
                                // cmbReferenceUOM must have a selected Reference Uom for the formula to be created.
                                mSetFocusControl = txtFormulaTo;
                                UOM oreferenceUom = ReferenceUOM;
                                if (!AFValid(oreferenceUom))
                                    oreferenceUom = null;

                                if (oreferenceUom != null)
                                {
                                    string soldTo = String.Empty;
                                    string soldFrom = String.Empty;

                                    // Get current formulas.
                                    AFHelper.GetReferenceUOMString(UOM, oreferenceUom, out soldTo, out soldFrom);

                                    // UpdateFormula is called only when either formula text
                                    // differs from the stored one or the reference unit changed.
                                    if (Changed(soldFrom, txtFormulaFrom) || Changed(soldTo, txtFormulaTo)
                                        || oreferenceUom != ouom.RefUOM)
                                    {
                                        ouom.UpdateFormula(oreferenceUom, txtFormulaFrom.Text, txtFormulaTo.Text);
                                    }
                                }
                                else
                                    throw new InvalidOperationException(Resources.ERR_InvalidReferenceUOM);
                            }
                        }

                        // This is reached only when every step above succeeded.
                        mSetFocusControl = null;
                    }
                
                    // Update the general page UOM group mappings

                    foreach (DataGridViewRow row in this.gridMappings.Rows)
                    {
                        var uomGroupName = row.Cells[0].Value as string;
                        var mapTo = row.Cells[1].Value as string;

                        // Rows whose group name is no longer in the database are skipped.
                        if (ouom.Database.UOMGroups.Contains(uomGroupName))
                        {
                            var uomGroup = ouom.Database.UOMGroups[uomGroupName];
                            // The match is by name, ignoring case, within the unit's class; the
                            // first match wins. An empty or null cell matches nothing, which means
                            // "no mapping".
                            var newMap = ouom.Class.UOMs.FirstOrDefault(u => String.Equals(u.Name, mapTo, StringComparison.OrdinalIgnoreCase));

                            // An existing mapping is replaced, or removed when the cell is empty.
                            // A new mapping is added only when a unit was chosen.
                            if (uomGroup.Mappings.ContainsKey(ouom))
                            {
                                if (newMap != null)
                                {
                                    uomGroup.Mappings[ouom] = newMap;
                                }
                                else
                                {
                                    uomGroup.Mappings.Remove(ouom);
                                }
                            }
                            else if (newMap != null)
                            {
                                uomGroup.Mappings.Add(ouom, newMap);
                            }
                        }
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

            // This runs whether or not the page was dirty.
            return base.Save();
        }

        #endregion Public Methods

        #region Public User Properties

        /// <summary>
        /// Gets or sets the AF object the user control is displaying/setting properties for.
        /// </summary>
        /// <value>Value to set the control to.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object AFObject
        {
            get
            {
                UOM uom = UOM;

                if (!AFValid(uom))
                    uom = null;

                return uom;
            }

            set
            {
                // Anything that is not a valid UOM is ignored, so the page keeps its current
                // object.
                UOM uom = value as UOM;

                // This control does not allow adding.
                if (AFValid(uom))
                    UOM = uom;
            }
        }

        #endregion Public User Properties

        #region Protected Methods

        /// <summary>
        /// Clears the values shown in the fields.
        /// </summary>
        protected override void ClearFields()
        {
            txtName.Text = String.Empty;
            txtDescription.Text = String.Empty;
            txtCanonicalUOM.Text = String.Empty;
            txtAbbreviation.Text = String.Empty;

            txtSimpleFormulaDisplay.Text = String.Empty;
            cmbReferenceUOM.Items.Clear();

            cmbReferenceUOM.Visible = true;
            labelReferenceUOM.Visible = true;
            labelMethod.Visible = true;
            grpType.Visible = true;
        }

        /// <summary>
        /// Returns true if the uom passed in is the canonical uom for its UOM
        /// Class.
        /// </summary>
        protected bool IsCanonicalUOM
        {
            get
            {
                UOM uom = UOM;
                // This is false when the unit or its class is not valid.
                return AFValid(uom) && AFValid(uom.Class) && uom.Class.CanonicalUOM == uom;
            }
        }

        /// <summary>
        /// Set up the simple formula based on the factor and the offset.
        /// </summary>
        /// <param name="uom">The uom we are formatting.</param>
        protected void RefreshSimpleFormula(UOM uom)
        {
            if (uom == null)
                return;

            // Canonical units have no conversion to show.
            if (IsCanonicalUOM)
                return;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                // Get the string.
                string sto = String.Empty;
                string sfrom = String.Empty;
                txtSimpleFormulaDisplay.Text = AFHelper.GetReferenceUOMString(uom, out sto, out sfrom);

                txtFormulaTo.Text = sto;
                // After the texts are set, the radio follows the stored formula: simple when both
                // RefFormulaFrom and RefFormulaTo are null or empty, formula otherwise.
                txtFormulaFrom.Text = sfrom;

                // Make sure the radio button is set.

                if (String.IsNullOrEmpty(uom.RefFormulaFrom) && String.IsNullOrEmpty(uom.RefFormulaTo))
                    radioSimple.Checked = true;
                else
                    radioFormula.Checked = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// FillInFields is called the control is intializing so the controls properties
        /// will be saved when they are updated and then reset.
        /// </summary>
        protected override void FillInFields()
        {
            // when initializing, return.
            if (Initializing)
                return;

            try
            {
                SaveInitializingState(true);

                UOM uom = AFObject as UOM;

                // The fields are cleared before the null check, so a page with no UOM shows empty
                // fields.
                ClearFields();

                if (uom == null)
                    return;

                this.txtName.Text = uom.Name;
                string sobjectValue = uom.Abbreviation;
                this.txtAbbreviation.Text = sobjectValue ?? String.Empty;
                this.txtDescription.Text = uom.Description;
                this.txtOrigin.Text = AFHelper.GetEnumTypeString(uom.Origin);

                if (uom.Class != null && uom.Class.CanonicalUOM != null)
                    this.txtCanonicalUOM.Text = uom.Class.CanonicalUOM.ToString();

                if (uom.Class != null)
                {
                    // The default-totals group is shown when any unit in the class has a
                    // time-integral unit. This unit's own boxes may then stay empty.
                    bool atLeastOneDefaultTotalUom = uom.Class.UOMs.Any(u => u.DayBasedTimeIntegralUOM != null || u.TimeIntegralUOM != null);

                    // The mappings group is hidden unless the server supports UOM groups and has
                    // at least one. The rows are still filled either way.
                    if (!(UOM.PISystem.Supports(PISystemFeatures.UOMGroups) && uom.PISystem.UOMDatabase.UOMGroups.Count > 0))
                        this.grpUOMGroupMappings.Visible = false;

                    if (!IsCanonicalUOM)
                    {
                        cmbReferenceUOM.PrepareSort(uom.Class.UOMs);
                        foreach (var child in uom.Class.UOMs)
                        {
                            // Null entries and the unit itself are left out of the reference
                            // choices.
                            if (child != null && child != uom)
                                cmbReferenceUOM.Items.Add(child);
                        }

                        StringBuilder sb = new StringBuilder();
                        if (uom.RefUOM != null)
                        {
                            sobjectValue = AFHelper.GetUOMAbbreviation(uom.RefUOM);
                            cmbReferenceUOM.AFSelection = uom.RefUOM;
                        }

                        // Without a reference unit, sobjectValue still holds this unit's own
                        // abbreviation, so that is what the label shows.
                        sb.AppendFormat(Resources.LABEL_UOMFormula, sobjectValue);
                        labelFormulaTo.Text = sb.ToString();

                        sb = new StringBuilder();
                        sb.AppendFormat(Resources.LABEL_UOMFormula, AFHelper.GetUOMAbbreviation(uom));
                        labelFormulaFrom.Text = sb.ToString();

                        // These use the current culture, so they read back the same way when Save
                        // and UpdateReferenceUOM parse them.
                        txtSimpleFactor.Text = uom.RefFactor.ToString(CultureInfo.CurrentCulture);
                        txtSimpleOffset.Text = uom.RefOffset.ToString(CultureInfo.CurrentCulture);

                        RefreshSimpleFormula(uom);

                        if (atLeastOneDefaultTotalUom)
                        {
                            // The groups are stacked under grpType with PADDING pixels between
                            // them. Without default totals, the mappings group moves up into that
                            // space.
                            this.grpDefaultTotalUoms.Location = new Point(this.grpDefaultTotalUoms.Location.X, this.grpType.Location.Y + this.grpType.Height + PADDING);
                            this.grpUOMGroupMappings.Location = new Point(this.grpUOMGroupMappings.Location.X, this.grpDefaultTotalUoms.Location.Y + this.grpDefaultTotalUoms.Height + PADDING);
                        }
                        else
                        {
                            this.grpUOMGroupMappings.Location = new Point(this.grpUOMGroupMappings.Location.X, this.grpType.Location.Y + this.grpType.Height + PADDING);
                        }
                    }
                    // We are a Canonical UOM...
                    else
                    {
                        this.cmbReferenceUOM.Visible = false;
                        this.labelReferenceUOM.Visible = false;
                        this.labelMethod.Visible = false;
                        this.grpType.Visible = false;
                        // A canonical unit hides the conversion group and the reference combo, so
                        // the minimum height drops by both heights plus the padding.
                        this.MinimumSize = new Size(this.MinimumSize.Width, (this.MinimumSize.Height - grpType.Height - cmbReferenceUOM.Height - PADDING));

                        if (atLeastOneDefaultTotalUom)
                        {
                            this.grpDefaultTotalUoms.Location = new Point(this.grpDefaultTotalUoms.Location.X, this.txtCanonicalUOM.Location.Y + this.txtCanonicalUOM.Height + PADDING);
                            this.grpUOMGroupMappings.Location = new Point(this.grpUOMGroupMappings.Location.X, this.grpDefaultTotalUoms.Location.Y + this.grpDefaultTotalUoms.Height + PADDING);
                        }
                        else
                        {
                            this.grpUOMGroupMappings.Location = new Point(this.grpUOMGroupMappings.Location.X, this.txtCanonicalUOM.Location.Y + this.txtCanonicalUOM.Height + PADDING);
                        }
                    }

                    if (atLeastOneDefaultTotalUom)
                    {
                        txtTimeIntegralUOM.Text = uom.TimeIntegralUOM?.ToString();
                        txtDayBasedTimeIntegralUOM.Text = uom.DayBasedTimeIntegralUOM?.ToString();
                    }
                    else
                    {
                        // Hiding the default-totals group takes its height plus the padding off
                        // the minimum height.
                        this.grpDefaultTotalUoms.Visible = false;
                        // SNOT-1634: Adjust minimum size to compensate for grp visible=false                        
                        this.MinimumSize = new Size(this.MinimumSize.Width, (this.MinimumSize.Height - grpDefaultTotalUoms.Height - PADDING));
                    }
                                     
                    // Add mapping rows here
                    DataGridViewComboBoxColumn dgcbc = this.gridMappings.Columns[1] as DataGridViewComboBoxColumn;
                    // The leading item has a null UOM and an empty ValueMember, and it stands for
                    // "no mapping". Rows with no mapping hold String.Empty, which matches this
                    // item's value.
                    var uomChoices = new List<UOMComboItem> { new UOMComboItem() };
                    // The unit itself is left out, so the grid cannot map a unit to itself.
                    uomChoices.AddRange(uom.Class.UOMs.Where(u => u != uom).Select(u => new UOMComboItem(u)));
                    dgcbc.DataSource = uomChoices;
                    dgcbc.ValueMember = "ValueMember";
                    dgcbc.DisplayMember = "DisplayMember";

                    // The rows are cleared first, so filling the page again does not duplicate
                    // them.
                    this.gridMappings.Rows.Clear();

                    foreach (var uomGroup in uom.Database.UOMGroups)
                    {
                        // The cell value is the mapped unit's Name, which is the combo's
                        // ValueMember. Save matches it back by name.
                        object mapTo = String.Empty;

                        // There is one row per UOM group in the unit's database, whether the unit
                        // is mapped in it or not.
                        if (uomGroup.Mappings.ContainsKey(uom) && uomGroup.Mappings[uom] != null)
                        {
                            mapTo = uomGroup.Mappings[uom].Name;
                        }

                        this.gridMappings.Rows.Add(uomGroup.Name, mapTo);
                    }

                    // Resize the rows height to accomodate the mappings grid.
                    int defaultgrpHeight = this.gridMappings.Rows.GetRowsHeight(DataGridViewElementStates.None) + this.gridMappings.ColumnHeadersHeight + 6;
                    // The group and the minimum size only ever shrink here, never grow. Example: 4
                    // rows of 22 plus a 23-pixel header plus 6 needs 117; with a 150-pixel grid, d
                    // is -33, and both heights drop by 33.
                    int d = defaultgrpHeight - this.gridMappings.Height;
                    if (d < 0)
                    {
                        this.grpUOMGroupMappings.Height += d;
                        this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + d);
                    }
                }

                // Make sure the combo box is set with the reference UOM
                // analog to the uom reference property.

                SetReferenceUOMField();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Read-only state is applied on every path, including an early return or a
                // swallowed exception.
                ReadOnlyUpdated(this.ReadOnly || this.IsSecurityReadOnly);
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Handles the resize of the page by fitting the height of the UOM group mappings to the available space.
        /// </summary>
        /// <param name="e">An Event Arguments object</param>
        private void AFGeneralUOMPage_Resize(object sender, EventArgs e)
        {
            // Only resize if the grid is visible. 
            if (this.grpUOMGroupMappings.Visible && this.gridMappings.Rows.Count > 0)
            {
                // This is the space left between the bottom of the mappings group and the bottom
                // of the page. A negative value means the group already runs past the page.
                var gridsAvailableHeight = this.Height - this.grpUOMGroupMappings.Location.Y - this.grpUOMGroupMappings.Height;
                // This is the average row height, using integer division. The Rows.Count > 0 check
                // above keeps this from dividing by zero.
                var rowHeight = this.gridMappings.Rows.GetRowsHeight(DataGridViewElementStates.None) / this.gridMappings.Rows.Count;
                // This is the change that would make every row plus the header visible, with a
                // 3-pixel allowance. A negative value means the grid is taller than its rows need.
                var potentialHeightDelta = this.gridMappings.Rows.GetRowsHeight(DataGridViewElementStates.None) + this.gridMappings.ColumnHeadersHeight + 3 - this.gridMappings.Height;

                if (gridsAvailableHeight < 0) // Page needs to be resized down.
                {
                    // gridsAvailableHeight is negative here, so Math.Floor rounds away from zero
                    // and the group shrinks by whole rows, never less than the overflow. Example:
                    // available -30, rowHeight 22 gives -1.36, floored to -2, so the group shrinks
                    // by 44 pixels. The result is a pixel delta, not a row count.
                    var maxRows = (int)(Math.Floor((double)gridsAvailableHeight / rowHeight) * rowHeight);
                    this.grpUOMGroupMappings.Height += maxRows; // grpUOMGroupMappings's original height - the difference of visibility between the data grid's rows's heights and the form's height visibility
                }
                else if (potentialHeightDelta != 0) // page can be resized up or can still be resized down to meet needed height
                {
                    // This branch also covers a negative delta (the grid is taller than needed),
                    // because the available height is zero or more here. In that case the group
                    // shrinks to fit its rows exactly.
                    if (potentialHeightDelta <= gridsAvailableHeight) // Page needs to be resized up to meet potential height
                    {
                        this.grpUOMGroupMappings.Height += potentialHeightDelta;
                    }
                    else // Page needs to be resized down, but not as much as needed height dictates
                    {
                        // gridsAvailableHeight is zero or more here, so integer division truncates
                        // toward zero and the group grows by as many whole rows as fit. Example:
                        // available 50, rowHeight 22 gives 2 rows, so the group grows by 44
                        // pixels.
                        var maxRows = (gridsAvailableHeight / rowHeight) * rowHeight;
                        this.grpUOMGroupMappings.Height += maxRows;
                    }
                }
            }
        }
        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the UOM the user control is displaying/setting properties for.
        /// </summary>
        /// <value>Value to set the control to.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public UOM UOM
        {
            get
            {
                return mAFObject as UOM;
            }

            set
            {
                // Events from the previous object are removed before the new one is loaded. Only
                // the new unit's database is then listened to.
                RemoveAllAFEvents();

                // We need to tell the DoGeneralWork not to update the
                // the canoncal uom name when this is called because it can
                // cause a problem when updateImmediately is set to false. 
                IgnoreBaseUpdateLoad = true;

                // Call the base class object property.
                base.AFObject = value;

                // All fields are invalidated as the UOM changes.
                FillInFields();

                UOM ouom = mAFObject as UOM;

                if (ouom != null)
                {
                    // Add change events for the AFObject and it's database
                    AddObjectEvent(ouom.Database);
                }

                IgnoreBaseUpdateLoad = false;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Called by the control to hook up additional events for the current
        /// AFObject being displayed
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Arguments for the event.</param>
        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            try
            {
                // Change events can arrive after the page is disposed.
                if (this.IsDisposed)
                    return;

                // Fully process..
                base.object_Changed(sender, e);

                // If add, delete or check in events occur
                // we need to do a full recompute.
                if (e.Action == AFChangeAction.SubObjectAdd ||
                    e.Action == AFChangeAction.Delete ||
					e.Action == AFChangeAction.CheckIn)
                {
                    // Add, delete and check-in rebuild the whole page; other actions rely on the
                    // base handling.
                    this.ReintializeAllInvoke();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This runs on both checking and unchecking radioSimple, and it shows the simple panel
        /// either way.
        /// </summary>
        private void radioSimple_CheckedChanged(object sender, EventArgs e)
        {
            panelFormula.Visible = false;
            panelSimple.Visible = true;
            panelSimple.BringToFront();
        }

        private void radioFormula_CheckedChanged(object sender, EventArgs e)
        {
            if (radioFormula.Checked)
            {
                // The Initializing check lets the formula radio be set in code without a prompt.
                // If the user answers No, the code falls through and switches back to simple.
                if (Initializing || MessageBox.Show(this, String.Format(CultureInfo.CurrentCulture, Resources.MSG_UOMUseSimpleConversion, Environment.NewLine),
                      Resources.TITLE_UOMFormulaConversion, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    panelSimple.Visible = false;
                    panelFormula.Visible = true;
                    panelFormula.BringToFront();

                    UpdateFormulaFields();
                    return;
                }
            }

            // The user does not want to proceed switching to the formula mode so
            // reset the radio button to simple.

            if (radioFormula.Checked)
                radioSimple.Checked = true;
        }

        /// <summary>
        /// Fires on change events on a combo box.
        /// </summary>
        /// <param name="sender">Standard</param>
        /// <param name="e">Standard</param>
        private void OnChange(object sender, EventArgs e)
        {
            // This handler serves the name, abbreviation, factor and offset boxes and the
            // reference combo. Only the combo rewrites the formula fields; the others only refresh
            // the preview.
            if (object.Equals(sender, cmbReferenceUOM))
            {
                UpdateFormulaFields();
                return;
            }

            // On the Simple screen.

            if (panelSimple.Visible)
            {
                try
                {
                    // First create the formula based on what is in the select from combo and the two boxes.
                    string formulaTo, formulaFrom;

                    string toAbbrev = txtAbbreviation.Text;

                    // The "to" text falls back first to the name, then to "x".
                    if (String.IsNullOrEmpty(toAbbrev))
                        toAbbrev = txtName.Text;

                    if (String.IsNullOrEmpty(toAbbrev))
                        toAbbrev = "x";

                    string fromAbbrev = cmbReferenceUOM.Text;
                    // The combo text is a unit name; it is swapped for that unit's abbreviation
                    // when the class has a unit by that name.
                    if (!String.IsNullOrEmpty(fromAbbrev) && UOM != null && UOM.Class.UOMs.Contains(fromAbbrev))
                        fromAbbrev = UOM.Class.UOMs[fromAbbrev].Abbreviation;

                    // An empty or non-numeric factor throws FormatException; the catch below then
                    // clears the preview.
                    double dfactor = Convert.ToDouble(txtSimpleFactor.Text, CultureInfo.CurrentCulture);
                    double doffset = 0;

                    // An empty offset counts as 0 in the preview only.
                    if (!String.IsNullOrEmpty(txtSimpleOffset.Text))
                        doffset = Convert.ToDouble(txtSimpleOffset.Text, CultureInfo.CurrentCulture);

                    // Now set the text.

                    txtSimpleFormulaDisplay.Text = AFHelper.GetReferenceUOMString(toAbbrev, fromAbbrev, dfactor, doffset, out formulaTo, out formulaFrom);
                }

                catch
                {
                    txtSimpleFormulaDisplay.Text = String.Empty;
                }
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Provides a used with a dropdown in the data reference grid.
        /// </summary>
        protected class UOMComboItem
        {
            /// <summary>
            /// A null UOM stands for the "no mapping" choice.
            /// </summary>
            public UOM UOM;

            public UOMComboItem(UOM uom = null)
            {
                this.UOM = uom;
            }

            public string DisplayMember
            {
                get { return AFHelper.NameWithAbbr(this.UOM); }
            }

            public string ValueMember
            {
                // This is the string stored in the grid cell and matched back by name in Save.
                get { return this.UOM != null ? this.UOM.Name : String.Empty; }
            }
        }
    }
}
