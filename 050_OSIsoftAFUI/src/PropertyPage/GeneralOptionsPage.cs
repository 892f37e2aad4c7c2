/*
 * Shows and edits the general user options. The constructor copies current values from
 * AFOperations and UserSettings into the check boxes and integer boxes, and puts a none entry at
 * index 0 of the unit group list. FillInFields then appends the group names of the context
 * database's unit-of-measure database and selects the current display group. Save writes every
 * value back. Either page-size limit that falls below its minimum is raised to that minimum with a
 * message, only changed limits are persisted, and the boxes are reloaded before the base Save
 * runs. The reset button clears stored open-prompt choices after the user confirms.
 */
using System;
using System.Linq;
using OSIsoft.AF.UnitsOfMeasure;


namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Summary description for GeneralOptionsPage.
    /// </summary>
    public partial class GeneralOptionsPage : AFPropertyPage
    {
        public GeneralOptionsPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            HelpFile = "AF.chm";
            //Help Topic URL
            HelpTopic = "GUID-3CEB6BB4-6713-4AB2-83E7-B8B2FD7DA901.html";
            //initialize the check boxes with their current values
            this.chkOnlyShowCheckInDialogIfShiftPressed.Checked = AFOperations.OnlyShowCheckInDialogIfShiftPressed;
            this.chkOnlyShowUndoCheckOutDialogIfShiftPressed.Checked = AFOperations.OnlyShowUndoCheckoutDialogIfShiftPressed;
            this.chkDisplayPISystemPathInTitle.Checked = AFOperations.DisplayPISystemPathInTitleBar;
            this.chkUseSourceUOM.Checked = AFOperations.UseSourceUOMInAttributeDisplay;
            this.chkExcluded.Checked = AFOperations.ShowExcludedAttributes;
            // The excluded-attributes box still shows its stored state, but it is locked when the
            // server does not support excluded and hidden attributes, so Save writes back the
            // unchanged value.
            if (!AFOperations.ServerSupportsExcludedAndHidden)
                this.chkExcluded.Enabled = false;
            this.txtMaximumTreeBranchPageSize.Value = UserSettings.MaximumTreeBranchPageSize;
            this.txtMaxPagingSize.Value = UserSettings.MaximumQueryCount;
            // The none entry must stay at index 0, because Save treats index 0 as clearing the
            // display group and any other index as a group name.
            cmbUOMGroup.Items.Add(Properties.Resources.LABEL_NoneEntry);
            cmbUOMGroup.SelectedIndex = 0;
            this.chkUseDisplayDigits.Checked = UserSettings.UseDisplayDigits;
        }

        /// <summary>
        /// The base adjustment may move and resize controls to fit localized text, so the first
        /// integer box's left edge and size are captured beforehand and restored to both boxes,
        /// keeping them in one column.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            //saves old location and size of these controls
            int lastLeft = txtMaximumTreeBranchPageSize.Left;
            var lastSize = txtMaximumTreeBranchPageSize.Size;
            base.AdjustTheControlsForLocalization();
            //restore old location and size except the top and height which we are stacking
            txtMaximumTreeBranchPageSize.Left = lastLeft;
            txtMaximumTreeBranchPageSize.Size = lastSize;
            txtMaxPagingSize.Left = lastLeft;
            txtMaxPagingSize.Size = lastSize;
        }

        protected override void DoTheSecurityCheck(object inObj)
        {
            //Update Controls readonly settings based on security access and object versioning rights
            //In this case we are not performing any check since all users should be able to set these settings.
            return;
        }


        // Method to save the values modified in the General Options Property Page
        public override bool Save()
        {
            try
            {
                AFOperations.OnlyShowCheckInDialogIfShiftPressed = this.chkOnlyShowCheckInDialogIfShiftPressed.Checked;
                AFOperations.OnlyShowUndoCheckoutDialogIfShiftPressed = this.chkOnlyShowUndoCheckOutDialogIfShiftPressed.Checked;
                AFOperations.DisplayPISystemPathInTitleBar = this.chkDisplayPISystemPathInTitle.Checked;
                AFOperations.UseSourceUOMInAttributeDisplay = this.chkUseSourceUOM.Checked;
                AFOperations.ShowExcludedAttributes = this.chkExcluded.Checked;
                UserSettings.UseDisplayDigits = this.chkUseDisplayDigits.Checked;

                AFDatabase db = mAFContext as AFDatabase;
                // FirstOrDefault matches the selected name with a current-culture comparison; if
                // no group has that name, the display group becomes null.
                if (cmbUOMGroup.SelectedIndex != 0)
                    db.PISystem.UOMDatabase.DisplayUOMGroup = db.PISystem.UOMDatabase.UOMGroups.FirstOrDefault(g => string.Equals(g.Name, (cmbUOMGroup.SelectedItem as string), StringComparison.CurrentCulture));
                else
                    db.PISystem.UOMDatabase.DisplayUOMGroup = null;

                // For example, with a minimum of 50 and an entry of 0, maxValue becomes 50. The
                // user is told the label text, stripped of ampersand and colon, and the minimum,
                // and then 50 is stored if it differs from the current setting.
                int maxValue = txtMaximumTreeBranchPageSize.Value;
                if (maxValue < UserSettings.MinimumMaximumTreeBranchPageSize)
                {
                    maxValue = UserSettings.MinimumMaximumTreeBranchPageSize;
                    string strText = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ERR_BelowMinimumResetting, DrawingHelper.StripAmpersandAndColon(lblMaximumTreeBranchPageSize.Text), UserSettings.MinimumMaximumTreeBranchPageSize);
                    DisplayErrorMessage(Properties.Resources.CAPTION_BelowMinimum, strText);
                }

                // Settings are written only when the value differs from the stored one, so an
                // unchanged entry causes no save.
                if (maxValue != UserSettings.MaximumTreeBranchPageSize)
                {
                    UserSettings.MaximumTreeBranchPageSize = maxValue;
                    UserSettings.SaveMaximumPageSize();
                }

                // The query count goes through the same clamp-and-save steps; a changed value also
                // shows the refresh notice.
                maxValue = Convert.ToInt32(txtMaxPagingSize.Value);
                if (maxValue < UserSettings.MinimumMaximumQueryCount)
                {
                    maxValue = UserSettings.MinimumMaximumQueryCount;
                    string strText = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ERR_BelowMinimumResetting, DrawingHelper.StripAmpersandAndColon(lblMaxQuerySize.Text), UserSettings.MinimumMaximumQueryCount);
                    DisplayErrorMessage(Properties.Resources.CAPTION_BelowMinimum, strText);
                }

                if (maxValue != UserSettings.MaximumQueryCount)
                {
                    UserSettings.MaximumQueryCount = maxValue;
                    UserSettings.SaveMaximumQuerySize();
                    DisplayRefreshMessage();
                }

                // Reloading from the stored settings replaces any below-minimum entry on screen
                // with the minimum that was saved.
                txtMaximumTreeBranchPageSize.Value = UserSettings.MaximumTreeBranchPageSize;
                txtMaxPagingSize.Value = UserSettings.MaximumQueryCount;
            }
            catch (Exception) { throw; }

            // The page's result comes from the base Save, which runs only after every option above
            // has been written.
            return base.Save();
        }

        //Output a message telling the user what manual weird refreshes we have discovered
        private void DisplayRefreshMessage()
        {
            // Any failure while showing the notice is swallowed, so it cannot make Save throw
            // after the new count is already stored.
            try
            {
                string strText = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.MSG_ManualRefreshCollectionSortLimit, OSIsoft.AF.UI.Properties.Resources.AS_MaximumQueryCount);
                DrawingHelper.ShowInfoMessage(this, Properties.Resources.LABEL_CollectionSortLimit, null, strText);
            }
            catch (Exception)
            {
            }

        }

        //method to fill in fields from database
        protected override void FillInFields()
        {
            // Names are appended after the none entry, so list index n above 0 is the group at
            // position n-1 in enumeration order. With no display group set, the selection stays on
            // none.
            AFDatabase db = mAFContext as AFDatabase;
            foreach (UOMGroup group in db.PISystem.UOMDatabase.UOMGroups)
                cmbUOMGroup.Items.Add(group.Name);


            if (db.PISystem.UOMDatabase.DisplayUOMGroup != null)
                cmbUOMGroup.SelectedItem = db.PISystem.UOMDatabase.DisplayUOMGroup.Name;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The button is enabled only while ignored extensions exist, checked after the base
            // load has run.
            this.btnResetOpenPrompts.Enabled = AFOperations.IgnoreExtensionsExist;
        }

        #region Events
        private void btnResetOpenPrompts_Click(object sender, EventArgs e)
        {
            try
            {
                // Any answer other than Yes returns without clearing, but the finally block still
                // refreshes the button.
                if (DrawingHelper.ShowQuestionMessage(this, Properties.Resources.CAPTION_ResetOpenPrompts, null,
                    Properties.Resources.MSG_AreYouSureResetOpenPrompts) != System.Windows.Forms.DialogResult.Yes)
                {
                    return;
                }
                AFOperations.ClearExtensions(null);
            }
            catch (Exception) { }
            finally
            {
                // Re-reading after a clear, a cancel or a swallowed error disables the button once
                // nothing is left to reset.
                this.btnResetOpenPrompts.Enabled = AFOperations.IgnoreExtensionsExist;
            }
        }
        #endregion
    }
}
