/*
 * Edits one AFTable through a property page: name, description, categories, time zone, local-time
 * conversion and cache interval, plus importing, linking and unlinking external data. FillInFields
 * copies the table into the controls while the initializing state is raised, so changes fired by
 * those writes count as loading rather than as user edits. Each control's Validating, Commit and
 * CancelEdit events funnel into the Update* methods. When UpdateImmediately is on, those methods
 * write the table at once; otherwise the events only set PageDirtyFlag, and Save writes every
 * changed value later. Import and link connection and source strings are kept both in fields and
 * in extended properties on the table. The layout code realigns the time zone and cache rows after
 * localization and keeps the three buttons centered.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using Securities = System.Security;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Table property page.
    /// </summary>
    public partial class AFGeneralTablePage : AFPropertyPage
    {
        /// <summary>
        /// Table property constructor
        /// </summary>
        public AFGeneralTablePage()
        {
            // InitializeComponent must run before anything else here, because every handler
            // attached below hangs off a control that it creates.
            InitializeComponent();

            // The base page reads these two values for its help link; the topic string is used as
            // it stands.
            HelpFile = "AF.chm";
            HelpTopic = "GUID-1432C8C0-A11D-41DD-9C8F-BE061B5B57C9.html";

            // Hook up the Validating and Validated events

            txtName.Validating += new System.ComponentModel.CancelEventHandler(txtName_Validating);
            // Commit and Validating both lead to UpdateName; when UpdateImmediately is off, either
            // one only marks the page dirty.
            txtName.Commit += new CommitEventHandler(txtName_Commit);
            txtDescription.Validating += new System.ComponentModel.CancelEventHandler(txtDescription_Validating);
            txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);

            // We are going to allow the text boxes to reset the value on CancelEdit, because
            // we are able to properly dissect how to reset those values.

            txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);
            // CancelEdit copies the stored value back from the table, discarding the typed text.
            txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

            // Registration of events for the categories control

            afCategories.Commit += new CommitEventHandler(afCategories_Commit);
            afCategories.Validating += new CancelEventHandler(afCategories_Validating);
            afCategories.CancelEdit += new CancelEditEventHandler(afCategories_CancelEdit);
            afCategories.DialogButtonPressed += new DialogButtonPressedEventHandler(afCategories_DialogButtonPressed);
            afCategories.DialogButtonPressing += new DialogButtonPressingEventHandler(afCategories_DialogButtonPressing);

            // Points the categories control at the table category kind, so it lists the categories
            // that apply to tables.
            afCategories.CategoryIdentity = AFIdentity.CategoryTable;
            afCategories.IssueCancelIfEditing = true;

            cmbTimeZone.Commit += new CommitEventHandler(cmbTimeZone_Commit);
            cmbTimeZone.Validating += new CancelEventHandler(cmbTimeZone_Validating);
            cmbTimeZone.CancelEdit += new CancelEditEventHandler(cmbTimeZone_CancelEdit);

            cmbTimeZone.IssueCancelIfEditing = true;

            // The cache interval text box and its unit combo act as one value: number times unit.
            // Their Validating handlers check where focus is heading so that moving between the
            // two does not write half an edit.
            txtCacheInterval.Validating += new CancelEventHandler(txtCacheInterval_Validating);
            txtCacheInterval.Commit += new CommitEventHandler(txtCacheInterval_Commit);
            txtCacheInterval.CancelEdit += new CancelEditEventHandler(txtCacheInterval_CancelEdit);

            // Sorted stays false so the items keep this order. ReinitializeCacheInterval,
            // ConvertToTimeSpan and the Validating handlers compare the selection against these
            // same resource strings, which makes the labels the unit keys.
            cmbCacheInterval.Sorted = false;
            cmbCacheInterval.Items.Add(Properties.Resources.LABEL_Seconds);
            cmbCacheInterval.Items.Add(Properties.Resources.LABEL_Minutes);
            cmbCacheInterval.Items.Add(Properties.Resources.LABEL_Hours);
            cmbCacheInterval.Items.Add(Properties.Resources.LABEL_Days);
            cmbCacheInterval.Items.Add(Properties.Resources.LABEL_ManualRefresh);

            // The unit combo has no Commit handler; its edits are written from Validating, and
            // from SelectionChangeCommitted, which the designer wires.
            cmbCacheInterval.CancelEdit += new CancelEditEventHandler(cmbCacheInterval_CancelEdit);
            cmbCacheInterval.Validating += new CancelEventHandler(cmbCacheInterval_Validating);

            // This handler writes to the table directly instead of going through the dirty-flag
            // path that the other controls use.
            chkConvertToLocal.CheckedChanged += new EventHandler(chkConvertToLocal_CheckedChanged);

            // Tooltips are set only for import and link; unlink has none.
            toolTip.SetToolTip(btnImport, Properties.Resources.TT_TableImport);
            toolTip.SetToolTip(btnLink, Properties.Resources.TT_TableLink);

            SetUpdateImmediately();

            // These rows and buttons are positioned by AdjustTheControlsForLocalization and
            // CenterButtons in this class, so they are handed to the base as excluded from its own
            // layout adjustment.
            Control[] excluded =
                {
                    label5, cmbTimeZone, chkConvertToLocal,
                    label6, txtCacheInterval, cmbCacheInterval,
                    btnImport, btnLink, btnUnlink
                };
            AddExcludedFromLayoutAdjustmentControl(excluded);
        }

        /// <summary>
        /// Seconds per day (86400), per hour (3600) and per minute (60). They convert between the
        /// unit shown in the combo and the whole seconds stored in CacheInterval.
        /// </summary>
        private static double mOneDay = new TimeSpan(1, 0, 0, 0).TotalSeconds;
        private static double mOneHour = new TimeSpan(1, 0, 0).TotalSeconds;
        private static double mOneMinute = new TimeSpan(0, 1, 0).TotalSeconds;

        /// <summary>
        /// Set once the time zone combo has been filled, so later FillInFields calls keep the
        /// existing list instead of rebuilding it.
        /// </summary>
        private bool mTimeZoneLoaded = false;
        /// <summary>
        /// Set when the unit combo loses focus to the interval text box. Save then writes the
        /// interval even if its seconds total matches the table. ReinitializeCacheInterval clears
        /// it on every reload.
        /// </summary>
        private bool mCacheIntervalComboChanged = false;

        ///<summary>Override to do layout adjustment after loading.</summary>
        ///<param name='e'></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Requests the localization layout pass once the child controls exist. DoGeneralWork
            // raises the same flag again after size changes.
            AdjustControlsForLocalization = true;
        }

        ///<summary>Override to monitor the size change.</summary>
        ///<param name='e'></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Only marks general work as pending. DoGeneralWork then asks for the localization
            // layout again.
            GeneralWorkRequired = true;
        }

        private void chkConvertToLocal_CheckedChanged(object sender, EventArgs e)
        {
            // When FillInFields loads a table, this may fire, but it writes back the value just
            // read from that table. UpdateTimeZone later compares the same checkbox against the
            // table.
            AFTable.ConvertToLocalTime = chkConvertToLocal.Checked;
        }

        /// <summary>
        /// Prevent ClientSizeChanged events from creating a resize loop
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // AdjustTheControlsForLocalization sets Initializing while it moves controls, so the
            // size changes it causes stop here instead of queueing another layout pass.
            if (Initializing)
                return;

            GeneralWorkRequired = true;
        }

        ///<summary>Do any work that needs to do after the initializing phase.</summary>
        protected override void DoGeneralWork()
        {
            base.DoGeneralWork();

            // Pages that do not lay out their own children skip the localization pass entirely.
            if (!AutoLayoutChildren)
                return;

            AdjustControlsForLocalization = true;
        }

        /// <summary>
        /// Main entry point for consistent logic between OnLoad and OnLayout.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            if (!AutoLayoutChildren)
                return;

            // Initializing must be set before any control moves, so OnSizeChanged ignores the
            // resulting events; the finally block clears it.
            Initializing = true;
            SuspendLayout();
            try
            {
                // Make sure the time zone and cache interval rows are laid out across

                Control[] horz;

                // The label, combo and checkbox are reordered, widened and spread across
                // ClientSize.Width (spacing argument 8, around cmbTimeZone) only when some of them
                // overlap horizontally. Otherwise the designer positions stay.
                horz = new Control[] { label5, cmbTimeZone, chkConvertToLocal };
                if (DrawingHelper.OverlappingHorizontalControlsExist(horz))
                {
                    // For Spanish, so that the column overlays aren't so drastic
                    DrawingHelper.EnsureHorizontalOrder(horz, 8, true);

                    // For Italian, so that the column widths match
                    DrawingHelper.AdjustMinimumWidth(this, horz, cmbTimeZone, 8, false);

                    DrawingHelper.LayoutControlsHorizontal(horz, cmbTimeZone, 8, false, ClientSize.Width);
                }

                // Same treatment for the cache row, with cmbCacheInterval as the control that
                // absorbs the width.
                horz = new Control[] { label6, txtCacheInterval, cmbCacheInterval };
                if (DrawingHelper.OverlappingHorizontalControlsExist(horz))
                {
                    // For Spanish, so that the column overlays aren't so drastic
                    DrawingHelper.EnsureHorizontalOrder(horz, 8, true);

                    // For Italian, so that the column widths match
                    DrawingHelper.AdjustMinimumWidth(this, horz, cmbCacheInterval, 8, false);

                    DrawingHelper.LayoutControlsHorizontal(horz, cmbCacheInterval, 8, false, ClientSize.Width);
                }
                // The buttons are centered before the alignment below, which may then move them
                // down.
                CenterButtons();

                // Make sure all the combo boxes have the same vertical range, at least for now
                DrawingHelper.AdjustLeft(cmbTimeZone, afCategories, label5);
                // Gives the cache text box the same left edge treatment as the time zone combo,
                // measured against the categories control. The unit combo is then sized against
                // that control too.
                DrawingHelper.AdjustLeft(txtCacheInterval, afCategories, label6);
                DrawingHelper.AdjustWidth(cmbCacheInterval, afCategories);

                // Make sure the table import/link buttons align with the security link
                linkSecurity.Left = txtCacheInterval.Left;
                // adjust is how far the security link's bottom reaches below the top of the import
                // button's margin. Example: link bottom 200, button top 195, margin top 3 gives
                // 200 - 192 = 8, so all three buttons move to top 203. A value of zero or less
                // leaves them where they are, so buttons only ever move down.
                int adjust = (linkSecurity.Bottom - (btnImport.Top - btnImport.Margin.Top));
                if (adjust > 0)
                {
                    btnImport.Top += adjust;
                    btnLink.Top = btnImport.Top;
                    btnUnlink.Top = btnImport.Top;
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when a helper call throws. Such exceptions are swallowed above, so the
                // page keeps whatever positions were applied before the failure, and layout and
                // Initializing are still restored.
                ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Handles updating properties with AFObject
        /// </summary>
        protected override void PostUpdateImmediatelyComplete()
        {
            base.PostUpdateImmediatelyComplete();

            // Ties the text controls' IssueCancelIfEditing to the current mode. The time zone and
            // categories controls had it set to true unconditionally in the constructor.
            txtName.IssueCancelIfEditing = UpdateImmediately;
            txtDescription.IssueCancelIfEditing = UpdateImmediately;
            txtCacheInterval.IssueCancelIfEditing = UpdateImmediately;
        }

        #region Cache Interval

        /// <summary>
        /// Load the cache interval
        /// </summary>
        private void ReinitializeCacheInterval()
        {
            // With no valid table the controls are left untouched.
            if (!AFValid(AFTable))
                return;
            
            try
            {
                // Raises the initializing state, a counter balanced by RestoreInitializingState in
                // finally, while the combo and text box are written.
                SaveInitializingState(true);

                TimeSpan interval = AFTable.CacheInterval;

                double cacheIntervalText = interval.TotalSeconds;
                string cacheCombo = null;
                // Zero means manual refresh: the box shows 0. Because Days, Hours and Minutes of a
                // zero span are all 0, none of the tests below replaces the label.
                if (interval == TimeSpan.Zero)
                {
                    cacheIntervalText = 0;
                    cacheCombo = Properties.Resources.LABEL_ManualRefresh;
                }

                // The largest unit that divides the interval evenly wins. Example: 2 days gives
                // 172800 / 86400 = 2 Days, while 1 day 12 hours fails here because Hours is 12.
                if ((interval.Days > 0) &&
                    (interval.Hours == 0 && interval.Minutes == 0 && interval.Seconds == 0))
                {
                    cacheIntervalText = cacheIntervalText / mOneDay;
                    cacheCombo = Properties.Resources.LABEL_Days;
                }

                // Example continued: 1 day 12 hours has Minutes and Seconds 0, so it becomes
                // 129600 / 3600 = 36 Hours.
                if ((interval.Hours > 0) &&
                    (cacheCombo == null) && 
                    (interval.Minutes == 0 && interval.Seconds == 0))
                {
                    cacheIntervalText = cacheIntervalText / mOneHour;
                    cacheCombo = Properties.Resources.LABEL_Hours;
                }

                // Example: 90 minutes has Hours 1 but Minutes 30, so it skips Hours and becomes
                // 5400 / 60 = 90 Minutes. An interval with non-zero Seconds falls through to
                // Seconds.
                if ((interval.Minutes > 0) &&
                    (cacheCombo == null) &&
                    (interval.Seconds == 0))
                {
                    cacheIntervalText = cacheIntervalText / mOneMinute;
                    cacheCombo = Properties.Resources.LABEL_Minutes;
                }

                if (cacheCombo == null)
                    cacheCombo = Properties.Resources.LABEL_Seconds;

                // Both the label and the number are written from the same reading of
                // CacheInterval. The number is formatted with the current culture so that
                // GetCacheInterval parses it back the same way.
                cmbCacheInterval.AFSelection = cacheCombo;
                txtCacheInterval.Text = cacheIntervalText.ToString(CultureInfo.CurrentCulture);
            }
            finally
            {
                // Dropping the flag here means any reload, including the one inside
                // UpdateCacheInterval, forgets an earlier unit-only change.
                CacheIntervalComboChanged = false;
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Lets derived pages read or force the unit-changed state that Save checks.
        /// </summary>
        protected bool CacheIntervalComboChanged
        {
            get { return mCacheIntervalComboChanged; }
            set { mCacheIntervalComboChanged = value; }
        }

        private void cmbCacheInterval_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Picking manual refresh zeroes the number right away. The combo's Validating handler
            // zeroes it again before saving.
            if ((cmbCacheInterval.AFSelection as string) == Properties.Resources.LABEL_ManualRefresh)
            {
                txtCacheInterval.Text = 0.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void cmbCacheInterval_CancelEdit(object sender, EventArgs e)
        {
            // Canceling either half of the cache interval reloads both halves from the table.
            if (AFValid(AFTable))
                ReinitializeCacheInterval();
        }

        private void txtCacheInterval_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFTable))
                ReinitializeCacheInterval();
        }

        /// <summary>
        /// Convert the double cache interval in UI to AFTable cache interval
        /// </summary>
        /// <returns></returns>
        protected double GetCacheInterval()
        {
            // Parses with the current culture, so in a comma-decimal culture "1,5" is 1.5. Text
            // that is not a number, including an empty box, throws FormatException, and a negative
            // number throws InvalidOperationException. Callers catch both.
            double interval = Convert.ToDouble(txtCacheInterval.Text, CultureInfo.CurrentCulture);
            if (interval < 0)
                throw new InvalidOperationException(Properties.Resources.ERR_InvalidCacheInterval);
            return interval;
        }

        /// <summary>
        /// Convert the double cache interval in UI to AFTable cache interval (TimeSpan)
        /// </summary>
        /// <returns></returns>
        protected TimeSpan ConvertToTimeSpan(bool scaleToUnits)
        {
            // Any exception from parsing propagates to the caller: UpdateCacheInterval reports it,
            // and Save rethrows it.
            double dblInterval = GetCacheInterval();

            int scaledInterval = 0;

            string interval = cmbCacheInterval.AFSelection as string;

            // Seconds and manual refresh keep a scale of 1. Passing false treats the number as
            // seconds whatever unit is selected.
            double chooseScale = 1;
            if (scaleToUnits)
            {
                if (interval == Properties.Resources.LABEL_Days)
                    chooseScale = mOneDay;
                else if (interval == Properties.Resources.LABEL_Hours)
                    chooseScale = mOneHour;
                else if (interval == Properties.Resources.LABEL_Minutes)
                    chooseScale = mOneMinute;
            }

            // Convert.ToInt32 rounds to the nearest whole second, with halves going to even (2.5
            // becomes 2). It throws OverflowException above 2,147,483,647 seconds, so about 24855
            // days is the largest usable value. Example: 1.5 Hours gives 1.5 * 3600 = 5400, that
            // is 01:30:00.
            scaledInterval = Convert.ToInt32(dblInterval * chooseScale);
            return new TimeSpan(0, 0, 0, scaledInterval);
        }

        private void txtCacheInterval_Commit(object sender, CommitEventArgs e)
        {
            // A Commit raised while the text box is not being edited changes nothing.
            if (!txtCacheInterval.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the commit event.
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            // Update the AF Table when the user clicks on another control
            if (!UpdateCacheInterval(true))
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// True only while base.ProcessDialogKey handles a Tab press. Validating events raised by
        /// that Tab navigation can see it through FocusControl.
        /// </summary>
        private bool mProcessingTabKey = false;
        protected bool ProcessingTabKey
        {
            get { return mProcessingTabKey; }
            set { mProcessingTabKey = value; }
        }

        [UIPermissionAttribute(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool bResult = false;
            try
            {
                // Shift+Tab also matches, because modifier flags sit outside the key-code bits
                // that this test reads.
                if ((keyData & Keys.Tab) == Keys.Tab)
                    ProcessingTabKey = true;

                bResult = base.ProcessDialogKey(keyData);
            }
            finally
            {
                // The flag is cleared even if base processing throws, so it never outlives the key
                // press.
                if (ProcessingTabKey)
                    ProcessingTabKey = false;
            }
            return bResult;
        }

        /// <summary>
        /// Returns true when focus is already inside the target, or when a Tab press is moving from
        /// current to the target in tab order (searching backward when ShiftOn is set). A null
        /// target is never treated as focused.
        /// </summary>
        protected bool FocusControl(Control current, Control control)
        {
            if (control == null) return false;

            if (control.ContainsFocus)
                return true;

            if (ProcessingTabKey && GetNextControl(current, !ShiftOn) == control)
                return true;

            return false;
        }

        protected bool CacheIntervalComboEquals(string choice)
        {
            // A missing selection, or one that is not a string, compares as null, so it matches
            // only a null choice.
            return (cmbCacheInterval.AFSelection as string) == choice;
        }

        private void cmbCacheInterval_Validating(object sender, CancelEventArgs e)
        {
            // Only a combo that is being edited does any work.
            if (!cmbCacheInterval.Editing)
                return;

            // When focus moves to the interval text box, the edit continues there instead of being
            // saved. The text box is put into editing, and the page is marked dirty with the
            // unit-changed flag set, so a later Save writes the interval.
            if (FocusControl(cmbCacheInterval, txtCacheInterval))
            {
                // Moving on to the cache interval text box: start its editing.
                txtCacheInterval.SetEditing(true);
                e.Cancel = false;
                PageDirtyFlag = true;
                CacheIntervalComboChanged = true;
                return;
            }
            else
            {
                // Leaving for any other control finishes the edit. Manual refresh forces the
                // number to 0 before it is saved.
                if (CacheIntervalComboEquals(Properties.Resources.LABEL_ManualRefresh))
                {
                    txtCacheInterval.Text = 0.ToString(CultureInfo.CurrentCulture);
                }

                if (!UpdateImmediately)
                {
                    // Set dirty to true and do not cancel the change
                    PageDirtyFlag = true;
                    e.Cancel = false;
                    return;
                }

                // Update the AF Table when the user clicks on another control
                if (!UpdateCacheInterval(true))
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Mirror of the combo handler. Moving to the unit combo keeps the edit open; leaving for
        /// anywhere else saves.
        /// </summary>
        private void txtCacheInterval_Validating(object sender, CancelEventArgs e)
        {
            if (!txtCacheInterval.Editing)
                return;

            if (FocusControl(txtCacheInterval, cmbCacheInterval))
            {
                // About to Focus on the cmbCacheInterval control.

                // Handle entering a non zero cache interval.
                double cacheIntervalValue = 0;
                try
                {
                    // A parse or range failure shows the error and keeps focus in the text box.
                    cacheIntervalValue = GetCacheInterval();
                }
                catch (Exception err)
                {
                    DisplayErrorMessage(err);
                    e.Cancel = true;
                    return;
                }

                // A non-zero number while manual refresh is selected switches the unit to Seconds.
                // Example: typing 30 gives 30 Seconds. The combo then continues the edit and
                // nothing is written yet.
                if (cacheIntervalValue != 0)
                {
                    // We are going from a 0 value back to a non 0 value
                    if (CacheIntervalComboEquals(Properties.Resources.LABEL_ManualRefresh))
                    {
                        cmbCacheInterval.AFSelection = Properties.Resources.LABEL_Seconds;
                    }

                    // Start the cmbCacheInterval editing
                    cmbCacheInterval.SetEditing(true);

                    e.Cancel = false;
                    PageDirtyFlag = true;
                    return;
                }
                else
                {
                    // A zero number selects manual refresh, then falls through to the save path
                    // below.
                    cmbCacheInterval.AFSelection = Properties.Resources.LABEL_ManualRefresh;
                }
            }

            if (!UpdateImmediately)
            {
                // Set dirty to true and do not cancel the change
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            // Manual refresh and Seconds both scale by 1, so this swap does not change the value
            // written. Example: 0 is written as TimeSpan.Zero, and the reload inside
            // UpdateCacheInterval shows manual refresh again.
            if (CacheIntervalComboEquals(Properties.Resources.LABEL_ManualRefresh))
            {
                cmbCacheInterval.AFSelection = Properties.Resources.LABEL_Seconds;
            }

            // Update the AF Table when the user clicks on another control
            if (!UpdateCacheInterval(true))
                e.Cancel = true;
        }
        #endregion

        #region CancelEdit handlers

        private void txtDescription_CancelEdit(object sender, EventArgs e)
        {
            // Only the text is restored; editing state and the dirty flag are left to the control
            // and the base page.
            if (AFValid(AFTable))
                txtDescription.Text = AFTable.Description;
        }

        private void txtName_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFTable))
                txtName.Text = AFTable.Name;
        }

        #endregion CancelEdit handlers

        #region Text box control events (Validating and Commit)

        /// <summary>
        /// Handle the Commit event for the Name text box.
        /// 
        /// This event is raised after the editing process is complete.
        /// This is the first step in the post validation process by the Task Pane Host.
        /// If this event is not issued, for example, the text has not been changed, 
        /// then the validating event is also not issued, and no further post validation
        /// action is taken.
        /// </summary>
        private void txtName_Commit(object sender, CommitEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the commit event.
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            // Update the AFTable when the user clicks on another control
            if (!UpdateName())
                e.CommitSuccessful = false;
        }

        /// <summary>
        /// Same path as txtName_Commit, but failure cancels validation, which keeps focus in the
        /// box.
        /// </summary>
        private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!txtName.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't Cancel the change
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            // Update the AFTable when the user clicks on another control
            if (!UpdateName())
                e.Cancel = true;
        }

        private void txtDescription_Commit(object sender, CommitEventArgs e)
        {
            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the commit event.
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            // Update the AFTable when the user clicks on another control
            if (!UpdateDescription())
                e.CommitSuccessful = false;
        }

        private void txtDescription_Validating(object sender, CancelEventArgs e)
        {
            // Does nothing unless the box is in edit mode.
            if (!txtDescription.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the validating event.
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            // Update the AFTable when the user clicks on another control
            if (!UpdateDescription())
                e.Cancel = true;
        }

        /// <summary>
        /// Writes the interval without comparing it to the table, then reloads both controls from
        /// the table, so the display is normalized. Example: 120 Seconds is stored as 00:02:00 and
        /// redisplayed as 2 Minutes. Parse, range, overflow and setter errors all end in the
        /// retry/cancel prompt and a false result. The cursor and initializing state are restored
        /// in finally.
        /// </summary>
        protected bool UpdateCacheInterval(bool scaleToUnits)
        {
            bool isSuccessful = false;

            // The caption is taken before any change, so an error prompt shows the name the table
            // had when the edit began.
            string nameCaption = AFObjectName;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                AFTable name = AFTable;
                if (AFValid(name))
                {
                    TimeSpan interval = ConvertToTimeSpan(scaleToUnits);
                    name.CacheInterval = interval;

                    ReinitializeCacheInterval();

                    // Update the system's last operation time
                    AFOperations.SetLastOperationToNow();
                }
                isSuccessful = true;
            }
            catch (Exception exc)
            {
                DisplayRetryCancel(txtName, GetCaption(nameCaption), exc);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return isSuccessful;
        }

        protected bool UpdateName()
        {
            bool isSuccessful = false;

            string nameCaption = AFObjectName;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                AFTable name = AFTable;
                // Writes only when Changed reports that the text differs from AFObjectName.
                if (AFValid(name) && Changed(nameCaption, txtName))
                {
                    name.Name = txtName.Text;

                    // Update the system's last operation time
                    AFOperations.SetLastOperationToNow();
                }
                isSuccessful = true;
            }
            catch (Exception exc)
            {
                DisplayRetryCancel(txtName, GetCaption(nameCaption), exc);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return isSuccessful;
        }

        protected bool UpdateDescription()
        {
            // Update the description property with the changed value
            bool isSuccessful = false;

            string nameCaption = AFObjectName;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                AFTable name = AFTable;
                // Compares against the table's current description. Unlike UpdateName, no
                // last-operation time is set here.
                if (AFValid(name) && Changed(name.Description, txtDescription))
                {
                    name.Description = txtDescription.Text;
                }
                isSuccessful = true;
            }
            catch (Exception exc)
            {
                DisplayRetryCancel(txtDescription, GetCaption(nameCaption), exc);
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return isSuccessful;
        }

        #endregion Text box control events

        #region Time zone control events (Validating and Commit)

        /// <summary>
        /// The "none" entry is a plain string, so the as-cast turns it into null, which
        /// UpdateTimeZone then writes as no time zone.
        /// </summary>
        protected AFTimeZone TimeZone
        {
            get
            {
                return cmbTimeZone.AFSelection as AFTimeZone;
            }
        }

        protected bool ConvertToLocal
        {
            get { return chkConvertToLocal.Checked; }
        }
        
        /// <summary>
        /// Follows the same pattern as the text boxes: deferred mode only dirties the page,
        /// immediate mode writes and cancels on failure.
        /// </summary>
        private void cmbTimeZone_Validating(object sender, CancelEventArgs e)
        {
            if (!cmbTimeZone.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the commit event.
                PageDirtyFlag = true;
                e.Cancel = false;
                return;
            }

            if (!UpdateTimeZone(true))
            {
                e.Cancel = true;
            }
        }

        private void cmbTimeZone_CancelEdit(object sender, EventArgs e)
        {
            if (AFValid(AFTable))
            {
                // A table without a time zone shows the "none" label, the same choice FillInFields
                // makes.
                if (AFTable.TimeZone != null)
                {
                    cmbTimeZone.AFSelection = AFTable.TimeZone;
                }
                else
                {
                    cmbTimeZone.AFSelection = Properties.Resources.LABEL_NoneEntry;
                }
            }
        }

        private void cmbTimeZone_Commit(object sender, CommitEventArgs e)
        {
            if (!cmbTimeZone.Editing)
                return;

            if (!UpdateImmediately)
            {
                // Set dirty to true and don't cancel the commit event.
                PageDirtyFlag = true;
                e.CommitSuccessful = true;
                return;
            }

            if (!UpdateTimeZone(true))
            {
                e.CommitSuccessful = false;
            }
        }

        /// <summary>
        /// Both inputs are read before the initializing state is raised. The table is written only
        /// when the time zone (compared with Object.Equals, so null against null counts as equal)
        /// or the local-time flag differs. With displayError false the exception is rethrown to the
        /// caller (Save) instead of being shown.
        /// </summary>
        private bool UpdateTimeZone(bool displayError)
        {
            bool isSuccessful = false;

            string nameCaption = AFObjectName;
            AFTimeZone timeZone = TimeZone;
            bool convertToLocal = ConvertToLocal;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                SaveInitializingState(true);
                AFTable afTable = AFTable;
                if (AFValid(afTable))
                {
                    // Both properties are written together, so changing either one also rewrites
                    // the other with the page's current value.
                    if (!Object.Equals(timeZone, afTable.TimeZone) ||
                        (convertToLocal != afTable.ConvertToLocalTime))
                    {
                        afTable.TimeZone = timeZone;
                        afTable.ConvertToLocalTime = convertToLocal;
                        // Update the system's last operation time
                        AFOperations.SetLastOperationToNow();
                    }
                }
                isSuccessful = true;
            }
            catch (Exception exc)
            {
                if (displayError)
                    DisplayRetryCancel(txtName, GetCaption(nameCaption), exc);
                else
                    throw;
            }
            finally
            {
                RestoreInitializingState();
                this.Cursor = Cursors.Default;
            }
            return isSuccessful;
        }

        #endregion Time zone control events (Validating and Commit)

        #region Categories handler operations

        private void afCategories_CancelEdit(object sender, EventArgs e)
        {
            // Reset the Control
            try
            {
                // Rebuilds the displayed text from the table's categories. Errors are ignored so a
                // cancel never fails.
                UpdateCategoriesText(afCategories, AFCategories);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Update the table categories with the edited categories
        /// </summary>
        private void afCategories_Commit(object sender, CommitEventArgs e)
        {
            // The finally assigns the outcome on every path. It is true only when the control was
            // editing, the table was valid and UpdateCategories succeeded, and only then is the
            // text refreshed.
            bool isSuccessful = false;
            try
            {
                if (afCategories.Editing && AFValid(AFTable))
                {
                    isSuccessful = UpdateCategories(afCategories, AFTable.Categories, true);
                }
            }
            catch (Exception exc)
            {
                DisplayRetryCancel(afCategories, null, exc);
            }
            finally
            {
                // Manually cancel the commit if there were any exceptions

                e.CommitSuccessful = isSuccessful;

                if (isSuccessful)
                    UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        private void afCategories_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool isSuccessful = false;
            try
            {
                // Reads the categories through the AFCategories property, which is null without a
                // table. The outcome is assigned in finally as in Commit.
                if (afCategories.Editing && AFCategories != null)
                {
                    isSuccessful = UpdateCategories(afCategories, AFCategories, true);
                }
            }
            catch (Exception exc)
            {
                e.Cancel = true;
                DisplayRetryCancel(afCategories, null, exc);
            }
            finally
            {
                // Manually cancel the validating if there were any exceptions
                e.Cancel = !isSuccessful;
                if (isSuccessful)
                    UpdateCategoriesText(afCategories, AFCategories);
            }
        }

        /// <summary>
        /// Must pair with afCategories_DialogButtonPressed, which restores this state. The
        /// initializing counter stays raised until that event arrives.
        /// </summary>
        private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            // The user is going to go into a modal state (OK/Cancel buttons on the control).
            // Don't let the host send cancels

            SaveInitializingState(true);
        }

        private void afCategories_DialogButtonPressed(object sender, EventArgs e)
        {
            // Shows whatever the dialog left in the table's categories before lowering the
            // initializing state.
            UpdateCategoriesText(afCategories, AFCategories);
            RestoreInitializingState();
        }

        /// <summary>
        /// Returns null when the page has no table, which the categories handlers test for.
        /// </summary>
        protected AFCategories AFCategories
        {
            get
            {
                AFTable afTable = AFTable;
                if (afTable != null)
                    return afTable.Categories;

                return null;
            }
        }
        #endregion Categories handler operations

        /// <summary>
        /// Save this property page. Called when the Save All button is pressed and the
        /// Save button inside of the Task Pane Host is pressed.
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // A clean page skips straight to base.Save.
            if (IsDirty)
            {
                try
                {
                    SaveInitializingState(true);

                    // Validation runs the controls' Validating handlers first; a failure returns
                    // false without calling base.Save.
                    if (!Validate(true))
                        return false;

                    AFTable afTable = AFTable;
                    if (AFValid(afTable))
                    {
                        // Update any properties that have changed.

                        mSetFocusControl = txtName;
                        // mSetFocusControl names the control whose value is being written. It
                        // stays set if a write throws and is cleared after the last one, before
                        // ResetControlFocus runs in finally.
                        if (Changed(afTable.Name, txtName))
                        {
                            afTable.Name = txtName.Text;

                            // Update the system's last operation time
                            AFOperations.SetLastOperationToNow();
                        }

                        mSetFocusControl = txtDescription;
                        if (Changed(afTable.Description, txtDescription))
                        {
                            afTable.Description = txtDescription.Text;
                        }
                        
                        mSetFocusControl = afCategories;
                        // Categories are saved only if their control is still editing; earlier
                        // Commit or Validating events already wrote finished edits.
                        if (afCategories.Editing)
                        {
                            // Save any changes in the categories
                            if (UpdateCategories(afCategories, AFCategories, true))
                            {
                                UpdateCategoriesText(afCategories, AFCategories);
                            }
                        }

                        mSetFocusControl = cmbTimeZone;
                        AFTimeZone timeZone = TimeZone;
                        // Passing false makes a failure throw out of Save instead of showing the
                        // retry prompt.
                        UpdateTimeZone(false);

                        mSetFocusControl = txtCacheInterval;
                        // Example: the table holds 3600 s and the page shows 1 Hours, giving 3600.
                        // Nothing is written unless the unit-changed flag is set.
                        TimeSpan interval = ConvertToTimeSpan(true);

                        if (CacheIntervalComboChanged || (interval.TotalSeconds != afTable.CacheInterval.TotalSeconds))
                        {
                            afTable.CacheInterval = interval;
                        }

                        mSetFocusControl = null;
                    }
                }
                catch (Exception)
                {
                    // Exceptions reach the caller unchanged, and base.Save is skipped; the finally
                    // still restores focus and state.
                    throw;
                }
                finally
                {
                    ResetControlFocus();
                    RestoreInitializingState();
                }

            }
            // Reached for clean pages, and after a dirty page saves without error.
            return base.Save();
        }

        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFObject
        {
            get
            {
                return AFTable;
            }
            set
            {
                // A value that is not a valid AFTable is ignored and the current table stays.
                AFTable table = value as AFTable;
                if (AFValid(table))
                {
                    AFTable = table;

                    // Even if we aren't externally persisted, we save the connection 
                    // string and the source string.
                    // In Access, the table is always external persist.
                    // In SQL, we need to be able to redo the import for
                    // security reasons.

                    if (table.ExternalPersist)
                    {
                        // These fields are the fallbacks that ConnectionString and SourceString
                        // return when no extended property is stored. They are set after the
                        // AFTable setter may have cleared them.
                        mConnectionString = AFTable.ExternalConnection;
                        mSourceString = AFTable.ExternalCommand;
                    }
                }
            }
        }

        #region ConnectionString

        /// <summary>
        /// Matches a password key at the start of the string or right after ';': optional spaces,
        /// then pwd, password or pw (any case), optional spaces and '='. Example: "Server=s;Pwd =
        /// x" matches ";Pwd =".
        /// </summary>
        protected const string kRegexPassword = "(^|;)\\s*(pwd|password|pw)\\s*=";
        /// <summary>
        /// Names of the table extended properties that hold the connection string, the source query
        /// and the retention flag.
        /// </summary>
        protected const string kConnectionProperty = "_AF_DLG_ConnectionString";
        protected const string kSourceProperty = "_AF_DLG_SourceString";
        protected const string kRetainQueryInformationProperty = "_AF_DLG_RetainQueryInformation";

        /// <summary>
        /// Built on the first FindPassword call and shared by every page.
        /// </summary>
        private static Regex mRegexPassword;

        /// <summary>
        /// When false, connection and source strings are not stored on the table: their extended
        /// properties are set to null, and the fields are cleared when a different table is loaded.
        /// </summary>
        private bool mRetainQueryInformation = true;
        protected string mPersistedConnectionString = string.Empty;
        protected string mConnectionString = string.Empty;
        protected string mSourceString = string.Empty;

        /// <summary>
        /// Finds the first password entry and returns its value, or null. index and length cover
        /// the key, the '=', the value and a trailing ';', without a leading ';'. passwordStart is
        /// where the value begins. Example: "Server=s;Pwd=abc;Db=d" returns "abc", with index 9,
        /// length 8 ("Pwd=abc;") and passwordStart 13. An empty value returns null with index -1
        /// and length 0, although passwordStart is still set. A null string throws
        /// ArgumentNullException from Regex.Match.
        /// </summary>
        internal static string FindPassword(string connectString, out int index, out int length, out int passwordStart)
        {
            index = -1;
            passwordStart = -1;
            length = 0;

            string password = null;
            int start = 0;
            if (mRegexPassword == null)
            {
                // Only get things past the '='
                // -1 == first match
                mRegexPassword = new Regex(
                    kRegexPassword,
                    RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
            }
            Match passwordMatch = mRegexPassword.Match(connectString);
            if (passwordMatch.Success)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                string passwordName = connectString.Substring(passwordMatch.Index, passwordMatch.Length);
                start = passwordName.Length;

                passwordStart = passwordMatch.Index + passwordMatch.Length;

                // The value is copied verbatim, spaces included, up to the first ';' or the end of
                // the string. start counts every character consumed, including that ';'.
                for (int i = passwordMatch.Index + passwordMatch.Length; i < connectString.Length; i++)
                {
                    char c = connectString[i];
                    ++start;
                    if (c == ';')
                        break;
                    builder.Append(c);
                }

                password = builder.ToString();
                if (string.IsNullOrEmpty(password))
                {
                    password = null;
                    start = 0;
                }
                else
                {
                    // A match that begins with ';' moves index past it, and start shrinks by one
                    // so length still ends at the same place.
                    if (passwordName[0] == ';')
                    {
                        index = passwordMatch.Index + 1;
                        --start;
                    }
                    else
                    {
                        index = passwordMatch.Index;
                    }

                    length = start;

                    // Keeps index plus length inside the string.
                    if ((index + length) > connectString.Length)
                        length = connectString.Length - index;
                }
            }
            return password;
        }

        private static string GetPersistedConnectionString(AFTable table)
        {
            // Returns null without a valid table. A missing property, or one that is not a string,
            // also yields null.
            if (!AFValid(table)) 
                return null;

            // the connection string used to import or link (first used to import).
            return table.GetExtendedProperty(null, kConnectionProperty) as string;
        }

        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PersistedConnectionString
        {
            get
            {
                //Connection string cannot be read from the table itself because it includes passwords.  
                //If we allow users to read connection, then we need to encrpt and do a lot of other things.
                //So the connection string needs to be stored as extended properties on table.
                string result = mPersistedConnectionString;
                // The table's extended property wins. When it is missing or cannot be read, the
                // last value set on this page is used.
                if (AFValid(AFTable))
                {
                    try
                    {
                        result = GetPersistedConnectionString(AFTable);
                        if (result == null)
                            result = mPersistedConnectionString;
                    }
                    catch (Exception)
                    { }
                }
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                // When retention is off, this clears the extended property, while the field still
                // keeps the value for this page.
                SaveExtendedProperty(kConnectionProperty, value, RetainQueryInformation);
                mPersistedConnectionString = value;
            }
        }

        protected void SaveExtendedProperty(string name, object value, bool retain)
        {
            // An empty name is ignored, and failures while writing the property are swallowed.
            if (string.IsNullOrEmpty(name))
                return;

            if (AFValid(AFTable))
            {
                try
                {
                    if (retain)
                        AFTable.SetExtendedProperty(null, name, value);
                    else
                        AFTable.SetExtendedProperty(null, name, null);
                }
                catch (Exception)
                { }
            }
        }

        protected bool RetainQueryInformation
        {
            get
            {
                return mRetainQueryInformation;
            }
            set
            {
                mRetainQueryInformation = value;
                // The flag itself is always stored (retain true), so the AFTable setter can read
                // the choice back the next time this table is loaded.
                SaveExtendedProperty(kRetainQueryInformationProperty, value, true);
            }
        }

        /// <summary>
        /// Re-imports the external table.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="aftable"></param>
        /// <param name="password"></param>
        public static bool ReImportDataTable(IWin32Window window, AFTable aftable, ref string password)
        {
            // Only a valid table kept internally, with a stored connection string, can be
            // re-imported. The stored source query is reused, and password is passed by reference
            // to the import call.
            if (!AFValid(aftable) || aftable.ExternalPersist)
                return false;

            string connectionString = GetPersistedConnectionString(aftable);
            if (string.IsNullOrEmpty(connectionString))
                return false;

            string sourceString = GetSourceString(aftable);
            DataTable source = TableImportLinkBaseDialog.GetImportedDataTable(window, aftable, null, connectionString, sourceString, ref password);
            if (source != null)
            {
                // The table's data is replaced only when the import returned a DataTable;
                // otherwise false is returned and the table is untouched.
                aftable.Table = source;
                return true;
            }

            return false;
        }

        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ConnectionString
        {
            //This is the connection string that is in the edit control.  It is different
            //from PersistedConnectionString and ExternalConnection and it needs to be
            //stored only in the edit control.
            get
            {
                // Passing true falls back to the page's last value when the table yields null.
                return GetTableConnectionString(true);
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                // Only the page field changes; nothing is written to the table.
                mConnectionString = value;
            }
        }

        private static string GetSourceString(AFTable table)
        {
            if (!AFValid(table))
                return null;

            // the source string used to import or link (first used to import).
            return table.GetExtendedProperty(null, kSourceProperty) as string;
        }

        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceString
        {
            get
            {
                return GetTableSourceString(true);
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                // Stored on the table only when retention is on, as with
                // PersistedConnectionString.
                SaveExtendedProperty(kSourceProperty, value, RetainQueryInformation);
                mSourceString = value;
            }
        }

        /// <summary>
        /// With useLastKnown false, the result is an empty string without a valid table, and
        /// possibly null when the table has no stored source. With true, both cases give
        /// mSourceString. A read error keeps whichever of those was set first.
        /// </summary>
        protected string GetTableSourceString(bool useLastKnown)
        {
            string result = string.Empty;
            if (useLastKnown)
                result = mSourceString;

            if (AFValid(AFTable))
            {
                try
                {
                    result = GetSourceString(AFTable);
                    if (useLastKnown && result == null)
                        result = mSourceString;
                }
                catch (Exception)
                { }
            }

            return result;
        }

        protected string GetTableConnectionString(bool useLastKnown)
        {
            string result = string.Empty;
            if (useLastKnown)
                result = mConnectionString;

            if (AFValid(AFTable))
            {
                try
                {
                    // Return an external connection or the persisted one.

                    if (AFTable.ExternalPersist)
                    {
                        result = AFTable.ExternalConnection;
                    }
                    else // Internal table
                    {
                        result = PersistedConnectionString;
                    }

                    if (useLastKnown && result == null)
                        result = mConnectionString;
                }
                catch (Exception)
                { }
            }

            return result;
        }
        #endregion

        protected override void ClearFields()
        {
            // Only the name and description are cleared; the other controls keep their contents.
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
        }

        protected override void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
        {
            base.OnUpdateSecurity(controls, bLocked);

            // Button enabling depends on security, so it is recomputed whenever security changes.
            SetButtonStates();
        }

        protected void SetButtonStates()
        {
            try
            {
                if (AFValid(AFTable))
                {
                    // We support importing if..
                    //     Even if db/scheme exists, is it NT Authenticated?  Or does the 
                    //     user just have to enter a login/password at import?
                    //     Don't care if that is the case server doesn't
                    //     impersonate

                    bool featureSupported = AFHelper.SupportsFeature(AFTable, PISystemFeatures.Notifications) &&
                        (AFHelper.SupportsFeature(AFTable, PISystemFeatures.Bulk) ||
                        AFHelper.SupportsFeature(AFTable, PISystemFeatures.NonpagedDataQuery));

                    bool writable = AFHelper.HasWritePermission(AFTable);

                    // An internally stored table can be imported or linked but not unlinked. An
                    // external one can be linked again or unlinked but not imported.
                    if (!AFTable.ExternalPersist)
                    {
                        btnImport.Enabled = (!IsSecurityReadOnly & writable);
                        btnLink.Enabled = (!IsSecurityReadOnly & writable & featureSupported);
                        btnUnlink.Enabled = false;
                        btnLink.Text = Properties.Resources.BTN_Link;
                        txtCacheInterval.ReadOnly = ReadOnly;
                        cmbCacheInterval.ReadOnly = ReadOnly;
                    }
                    else
                    {
                        btnImport.Enabled = false; 
                        btnLink.Enabled = btnLink.Enabled = (!IsSecurityReadOnly & writable & featureSupported);
                        btnUnlink.Enabled = (!IsSecurityReadOnly & writable);
                        btnUnlink.Text = Properties.Resources.BTN_Unlink;
                        txtCacheInterval.ReadOnly = ReadOnly;
                        cmbCacheInterval.ReadOnly = ReadOnly;
                    }

                    // FillInFields calls ReadOnlyUpdated in its finally after this, which sets
                    // these same controls from ReadOnly || IsSecurityReadOnly.
                    cmbTimeZone.ReadOnly = ReadOnly;
                    chkConvertToLocal.ReadOnly = ReadOnly;
                }
                else
                {
                    // Without a valid table, all three buttons are off and the time zone controls
                    // are read-only.
                    btnImport.Enabled = false;
                    btnLink.Enabled = false;
                    btnUnlink.Enabled = false;
                    btnLink.Text = Properties.Resources.BTN_Link;
                    btnUnlink.Text = Properties.Resources.BTN_Unlink;
                    cmbTimeZone.ReadOnly = true;
                    chkConvertToLocal.ReadOnly = true;
                }
            }
            catch
            {
                // On an error only import and link are disabled; unlink keeps its earlier state.
                btnImport.Enabled = false;
                btnLink.Enabled = false;
            }
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            try
            {
                // The flag is cleared before the refill, so a new request made during FillInFields
                // is not wiped out.
                if (Redraw)
                {
                    Redraw = false;
                    FillInFields();
                }
            }
            catch (Exception)
            {
                //this should NEVER happen.
            }
        }

        protected bool mbRedraw = false;
        protected bool Redraw
        {
            get
            {
                return mbRedraw;
            }
            set
            {
                // Setting it to true also schedules the post-process event that performs the
                // refill.
                mbRedraw = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        protected override void ReinitializeAll()
        {
            // Outside a check-out the refill is deferred to the post-process event; during one it
            // happens at once.
            if (!CurrentlyCheckingOut)
            {
                Redraw = true;
                return;
            }

            FillInFields();
        }

        protected bool TimeZoneLoaded { get { return mTimeZoneLoaded; } set { mTimeZoneLoaded = value; } }

        protected string mExternalConnection = null;

        protected string ExternalConnection
        {
            get
            {
                // Reads never return null. FillInFields records the table's external connection
                // here, and btnLink_Click uses it when ConnectionString is empty.
                if (mExternalConnection == null)
                    mExternalConnection = string.Empty;

                return mExternalConnection;
            }
            set
            {
                mExternalConnection = value;
            }
        }

        protected override void FillInFields()
        {
            // Returns at once while Initializing is set; the finally below is not reached in that
            // case.
            if (Initializing)
                return;

            bool nestedSaved = false;

            try
            {
                SaveInitializingState(true);

                // Reads the base field directly. An invalid table clears the text fields and
                // returns, and the finally still runs ReadOnlyUpdated and lowers the outer
                // initializing state.
                AFTable afTable = mAFObject as AFTable;
                if (!AFValid(afTable))
                {
                    ClearFields();
                    return;
                }

                if ((AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableParameters)) && (afTable.HasParameters))
                {
                    btnImport.Enabled = false;
                }

                if ((AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableConnections)) && (afTable.TableConnection != null))
                {
                    btnImport.Enabled = false;
                }

                txtName.Text = afTable.Name;
                txtDescription.Text = afTable.Description;

                // The same string is also handed to the control as its union of category items,
                // and the table is attached so the control can edit it.
                afCategories.Text = CategoriesListDlg.GetCategoriesString(afTable);
                afCategories.CategoryItemsUnion = afCategories.Text;
                afCategories.AFObject = afTable;

                // If the table is external, use that information
                string persistType = Properties.Resources.LABEL_Internal;
                string commandType = Properties.Resources.LABEL_InternalQuery;

                // We have write permissions or admin rights (writable may not be set yet)
                // Only include the connection string and/or query for the user
                // that created the table
                bool isAdmin = (AFHelper.HasWritePermission(afTable) || AFHelper.HasAdmin(afTable));

                // Non null connection string tells us we are external, even before the async change event
                string connectionString = GetTableConnectionString(false); 
                string sourceString = GetTableSourceString(false);

                if (afTable.ExternalPersist)
                {
                    ExternalConnection = afTable.ExternalConnection;

                    // For an external table, the persistence box shows the name of a matching
                    // table connection when there is one, or else the raw connection string; the
                    // query box shows the external command.
                    if ((afTable.ExternalConnection != null) & (isAdmin))
                    {
                        // Try to find the PISystem table connection object.  If there is one, use the name
                        AFTableConnection tc = AFTableConnection.GetTableConnectionFromConnectionString(afTable, afTable.ExternalConnection);
                        if (null == tc)
                            persistType = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.TEXT_ExternalConnection, afTable.ExternalConnection);
                        else
                            persistType = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.TEXT_ExternalConnection, tc.Name);

                        commandType = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.TEXT_ExternalConnection, afTable.ExternalCommand);
                    }
                    else
                    {
                        // no connection string but can have a query, but only if created by you.
                        persistType = OSIsoft.AF.UI.Properties.Resources.LABEL_External;
                        commandType = OSIsoft.AF.UI.Properties.Resources.LABEL_ExternalQuery;
                    }
                }
                else if ((isAdmin) && // check this for all except classic PI
                    !string.IsNullOrEmpty(connectionString) && // we have a connection string
                    !string.IsNullOrEmpty(sourceString))
                {
                    // Internally import externally persisted table

                    persistType = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.TEXT_InternalConnection, connectionString);
                    commandType = string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.TEXT_InternalConnection, sourceString);
                }

                SaveInitializingState(true); // uses a counter, so OK to nest
                nestedSaved = true;
                txtPersistenceType.Text = persistType;
                txtQuery.Text = commandType;

                // The list is built once per page. The flag is set even when no time zones came
                // back, so an empty list is not retried.
                if (!TimeZoneLoaded)
                {
                    cmbTimeZone.ClearList();
                    ArrayList all = AFHelper.TimeZones(true);
                    if (all != null && all.Count > 0)
                    {
                        cmbTimeZone.Items.AddRange(all.ToArray());
                    }
                    TimeZoneLoaded = true;
                }

                if (afTable.TimeZone != null)
                {
                    cmbTimeZone.AFSelection = afTable.TimeZone;
                }
                else
                {
                    cmbTimeZone.AFSelection = Properties.Resources.LABEL_NoneEntry;
                }
                // Set while the initializing state is raised; the CheckedChanged handler may still
                // write this same value back to the table.
                chkConvertToLocal.Checked = afTable.ConvertToLocalTime;

                SetButtonStates();

                // Loads both cache controls and clears the unit-changed flag.
                ReinitializeCacheInterval();

                // Balances the nested save. The finally balances the outer one, including on the
                // early return, and the nested one when an error skips this line.
                nestedSaved = false;
                RestoreInitializingState();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Read-only state is applied on every path that reaches here, even after an error,
                // and it overrides the ReadOnly values SetButtonStates set.
                ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
                if (nestedSaved)
                    RestoreInitializingState();
                RestoreInitializingState();
            }
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // Only the editing controls change; the buttons are governed by SetButtonStates.
            txtName.ReadOnly = bReadOnly;
            txtDescription.ReadOnly = bReadOnly;
            afCategories.ReadOnly = bReadOnly;
            cmbTimeZone.ReadOnly = bReadOnly;
            chkConvertToLocal.ReadOnly = bReadOnly;
            txtCacheInterval.ReadOnly = bReadOnly;
            cmbCacheInterval.ReadOnly = bReadOnly;
        }

        [Browsable(false), Bindable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFTable AFTable
        {
            get
            {
                return mAFObject as AFTable;
            }
            set
            {
                // Computed before the swap, so it compares the outgoing table with the incoming
                // one.
                bool tableDiffers = !object.Equals(AFTable, value);

                // Event hooks on the old object are removed before the base object changes and are
                // then added for the new one after the fields are filled.
                RemoveAllAFEvents();

                IgnoreBaseUpdateLoad = true;
                base.AFObject = value;
                FillInFields();
                AddObjectEvent(mAFObject);
                IgnoreBaseUpdateLoad = false;

                if (value != null)
                {
                    // A stored flag must be a bool, or the cast throws InvalidCastException. A
                    // missing flag means retain, and a null value keeps the previous setting.
                    object val = value.GetExtendedProperty(null, kRetainQueryInformationProperty);
                    if (val != null)
                        mRetainQueryInformation = (bool)val;
                    else
                        mRetainQueryInformation = true;
                }

                // Clear these if they were editing a different table or we don't even have a new table
                // we don't want to preserve these values from the last edit
                if ((tableDiffers) && (!mRetainQueryInformation))
                {
                    // Only a change of table with retention off discards the remembered strings;
                    // reloading the same table keeps them.
                    mPersistedConnectionString = string.Empty;
                    mConnectionString = string.Empty;
                    mSourceString = string.Empty;
                }


            }
        }

        private const char parameterMarker = '@';
        private const string parameterMarkerString = "@";

        private static string ReplaceParameters(string commandString, System.Collections.Generic.Dictionary<string, object> tableParameters)
        {
            if (!string.IsNullOrEmpty(commandString))
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                if (tableParameters != null)
                {
                    foreach (string key in tableParameters.Keys)
                    {
                        dictionary.Add(key.ToLowerInvariant(), tableParameters[key].ToString());
                    }
                }

                if (commandString.Contains(parameterMarkerString))
                {
                    StringBuilder sbFinal = new StringBuilder();
                    char[] length = commandString.ToCharArray();
                    bool inParam = false;
                    StringBuilder parameter = new StringBuilder();
                    for (int i = 0, ct = length.Length; i < ct; i++)
                    {
                        char c = length[i];
                        if (c == parameterMarker)
                        {
                            if (inParam == true) throw new InvalidExpressionException();
                            inParam = true;
                            parameter.Append(c);
                        }
                        else if (inParam == true)
                        {
                            // The last character of the string ends a token. If it is a letter or
                            // digit, it belongs to the token.
                            bool atEnd = (i == ct - 1);
                            bool validChar = char.IsLetterOrDigit(c);
                            if (!validChar || atEnd)
                            {
                                inParam = false;
                                if (validChar && atEnd)
                                {
                                    parameter.Append(c);
                                }
                                // we hit a boundary character or end of string.
                                if (dictionary.ContainsKey(parameter.ToString().ToLowerInvariant()))
                                {
                                    sbFinal.Append(dictionary[parameter.ToString().ToLowerInvariant()]);
                                }
                                parameter = new StringBuilder();
                                if (!validChar)
                                {
                                    // The boundary character that ended a token is kept in the
                                    // output.
                                    sbFinal.Append(c);
                                }
                            }
                            else
                            {
                                parameter.Append(c);
                            }
                        }
                        else
                        {
                            sbFinal.Append(c);
                        }
                    }
                    return sbFinal.ToString();
                }
            }
            return commandString;
        }

        /// <summary>
        /// Cheap checks come first; the full scan decides. It shares the preceding-character rule
        /// of the scanner below.
        /// </summary>
        private static bool CommandHasParameters(string command)
        {
            if (string.IsNullOrEmpty(command))
                return false;

            if (!command.Contains(parameterMarkerString))
                return false;

            return (GetParameterNameListFromCommand(command).Count > 0);
        }

        private static List<string> GetParameterNameListFromCommand(string command)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(command))
            {
                if (command.Contains(parameterMarkerString))
                {
                    char[] length = command.ToCharArray();
                    bool inParam = false;
                    StringBuilder parameter = new StringBuilder();

                    for (int i = 0, s = length.Length; i < s; i++)
                    {
                        char c = length[i];
                        // A marker that follows a letter, a digit, '[', a quote or '.'
                        // is part of an identifier or a literal, not a parameter.
                        if (c == parameterMarker &&
                            (i <= 0 || (!char.IsLetterOrDigit(length[i - 1]) && length[i - 1] != '[' && length[i - 1] != '\'' && length[i - 1] != '.')))
                        {
                            if (inParam == true)
                                throw new InvalidExpressionException();

                            inParam = true;
                            parameter.Append(c);
                        }
                        else if (inParam == true)
                        {
                            bool atEnd = (i == s - 1);
                            bool validChar = char.IsLetterOrDigit(c);
                            if (!validChar || atEnd)
                            {
                                inParam = false;
                                if (validChar && atEnd)
                                {
                                    parameter.Append(c);
                                }
                                // we hit a boundary character or end of string.
                                string param = parameter.ToString();
                                if (!list.Contains(param))
                                    list.Add(param);
                                parameter = new StringBuilder();

                            }
                            else
                            {
                                parameter.Append(c);
                            }
                        }
                    }
                }
            }
            return list;
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            TableImportDialog dlg = null;
            try
            {
                // Parameters and table connections count only when the server supports those
                // features.
                bool hasParameters = (AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableParameters)) && AFTable.HasParameters;
                bool hasTableConnection = (AFHelper.SupportsFeature(AFTable, PISystemFeatures.TableConnections)
                    && (AFTable.TableConnection != null));

                this.Cursor = Cursors.WaitCursor;
                dlg = new TableImportDialog();
                // A table connection's own external connection takes priority over the page's
                // remembered string.
                if (hasTableConnection)
                {
                    string externalConnection = AFTable.TableConnection.ExternalConnection;
                    dlg.PersistedConnectionString = externalConnection;
                    dlg.ConnectionString = externalConnection;
                }
                else
                {
                    dlg.PersistedConnectionString = ConnectionString;
                    dlg.ConnectionString = ConnectionString;

                }
                // Default parameter values are substituted into the query before the dialog opens,
                // so the substituted text is what the dialog starts from and what it may return
                // for storage.
                if (hasParameters || CommandHasParameters(SourceString))
                {
                    Dictionary<string, object> parameters = AFTable.GetDefaultTableParameters();
                    dlg.SourceString = ReplaceParameters(SourceString, parameters);
                }
                else
                {
                    dlg.SourceString = SourceString;
                }
                dlg.AFTable = AFTable;
                dlg.ReadOnly = ReadOnlyState;
                dlg.RetainQueryInformation = RetainQueryInformation;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The retention choice is applied first, so the setters that follow store or
                    // clear the extended properties according to the new choice.
                    RetainQueryInformation = dlg.RetainQueryInformation;
                    PersistedConnectionString = dlg.PersistedConnectionString;
                    ConnectionString = dlg.ConnectionString;
                    SourceString = dlg.SourceString;
                    // The table's data is replaced with the rows the dialog imported.
                    AFTable.Table = dlg.DataTable;
                }
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(null, exc);
            }
            finally
            {
                // Update the system's last operation time
                AFOperations.LastOperation = DateTime.UtcNow;

                SetButtonStates();
                this.Cursor = Cursors.Default;

                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
        }

        /// <summary>
        /// Remembers the impersonation choice from the last accepted link dialog on this page. The
        /// next dialog starts checked if either this or the table's own flag is set.
        /// </summary>
        private bool ImpersonateUser { get; set; }
        private void btnLink_Click(object sender, EventArgs e)
        {
            TableLinkDialog dlg = null;
            Securities.SecureString password = null;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                dlg = new TableLinkDialog();
                string connectionString = null;
                // The page's remembered connection is preferred. Otherwise the last external
                // connection recorded by FillInFields is used.
                if (!string.IsNullOrEmpty(ConnectionString))
                    connectionString = ConnectionString;
                else
                    connectionString = ExternalConnection;

                dlg.PersistedConnectionString = connectionString;
                dlg.ConnectionString = connectionString;
                dlg.SourceString = SourceString;
                dlg.AFTable = AFTable;
                dlg.ReadOnly = ReadOnlyState;
                dlg.ImpersonateUser = ImpersonateUser || AFTable.ImpersonateUser;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    PersistedConnectionString = dlg.PersistedConnectionString;
                    ConnectionString = dlg.ConnectionString;
                    SourceString = dlg.SourceString;

                    // The link is made only when the dialog produced an adapter; otherwise just
                    // the strings and the impersonation choice are kept.
                    IDbDataAdapter adapter = dlg.DataAdapter;
                    if (adapter != null)
                    {
                        password = dlg.Password;
                        AFTable.LinkExternal(adapter, dlg.ImpersonateUser, password);
                    }
                    ImpersonateUser = dlg.ImpersonateUser;
                }
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(null, exc);
            }
            finally
            {
                // Update the system's last operation time
                AFOperations.LastOperation = DateTime.UtcNow;

                SetButtonStates();
                this.Cursor = Cursors.Default;

                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }

                // The page takes the password from the dialog and disposes it here, after the
                // dialog is disposed and after LinkExternal has returned.
                if (password != null)
                {
                    password.Dispose();
                    password = null;
                }
            }
        }

        private void btnUnlink_Click(object sender, EventArgs e)
        {
            // No error handling here. FillInFields then reloads the fields and, through
            // SetButtonStates, recomputes the buttons for the table's new persistence.
            AFTable.LinkExternal(null, true, null);
            FillInFields();
        }

        private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the security editor for the current table, passing on the page's read-only
            // state.
            AFOperations.EditSecurity(this, AFObject, ReadOnlyState);
        }

        #region New layout code

        private void CenterButtons()
        {
            // The buttons are reordered only when they overlap, but they are centered across the
            // client width every time.
            Control[] controls = { btnImport, btnLink, btnUnlink };
            if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
            {
                DrawingHelper.EnsureHorizontalOrder(controls, -1, true);
            }

            DrawingHelper.CenterInWidth(controls, ClientSize.Width, false);
        }

        /// <summary>
        /// Keeps the buttons centered when the page is resized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AFGeneralTablePage_Resize(object sender, EventArgs e)
        {
            // Wired in the designer. The OnResize override also queues general work, so a resize
            // both recenters now and requests the localization layout.
            CenterButtons();
        }

        #endregion
    }
}
