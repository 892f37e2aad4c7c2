using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The members a page shares with the grids and list pages it hosts: the selection events, the
    /// menu hooks the explorer calls, the saved state, the security check and the check-out of the
    /// shown object before the first edit is written.
    /// </summary>
    public partial class AFPropertyPage
    {
        /// <summary>Whether the page shows a valid AF object (set with AFObject, refined by the pages).</summary>
        protected bool mIsValidAFObject;

        /// <summary>Whether the page shows a valid AF object; controls are read-only otherwise.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool IsValidAFObject
        {
            get { return mIsValidAFObject; }
        }

        private readonly List<Control> mExcludedDirtyEventControls = new List<Control>();
        private bool mMultiSelect = true;
        private bool mDisplayPathLabel = true;
        private bool mUpdateDisplayLabel;
        private string mRegistryID = string.Empty;
        private bool mDoSecurityCheck = true;
        private bool mForceRefreshOnAFObject;
        private object mCheckOutObject;

        /// <summary>Raised when the user selects an item in the page.</summary>
        public event ItemSelectedEventHandler ItemSelected;

        protected virtual void OnItemSelected(SelectionChangeEventArgs e)
        {
            ItemSelectedEventHandler handler = ItemSelected;
            if (handler != null)
                handler(this, e);
        }

        #region settings

        /// <summary>Whether the list the page hosts lets the user select several items.</summary>
        [DefaultValue(true), Category("AF")]
        public virtual bool MultiSelect
        {
            get { return mMultiSelect; }
            set { mMultiSelect = value; }
        }

        /// <summary>Whether the label with the parent's path is shown; a change is applied by the post processing.</summary>
        [DefaultValue(true), Category("AF")]
        public virtual bool DisplayPathLabel
        {
            get { return mDisplayPathLabel; }
            set
            {
                mDisplayPathLabel = value;
                UpdateDisplayLabel = true;
            }
        }

        /// <summary>Set when the path label must be shown or hidden again at the next post processing.</summary>
        protected bool UpdateDisplayLabel
        {
            get { return mUpdateDisplayLabel; }
            set
            {
                mUpdateDisplayLabel = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>An extra identifier for the registry key of the page's saved settings, so two hosts keep apart.</summary>
        [DefaultValue(""), Category("AF")]
        public virtual string RegistryID
        {
            get { return mRegistryID; }
            set { mRegistryID = value ?? string.Empty; }
        }

        /// <summary>The grid view that hosts this page (its grid or one of its property sub-pages).</summary>
        internal AFGridView GridViewParent { get; set; }

        /// <summary>The title of the page, shown on its tab in a property sheet.</summary>
        [DefaultValue(""), Category("AF")]
        public virtual string Title { get; set; } = string.Empty;

        /// <summary>The help context id given by the designer of the host form.</summary>
        [DefaultValue(0L), Category("AF")]
        public long HelpContext { get; set; }

        /// <summary>Whether the page checks the user's rights on its object and locks itself for read-only users.</summary>
        [DefaultValue(true), Category("AF")]
        public bool DoSecurityCheck
        {
            get { return mDoSecurityCheck; }
            set { mDoSecurityCheck = value; }
        }

        /// <summary>Whether the list the page hosts has selected items.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ListHasSelectedItems
        {
            get { return AFSelection != null; }
        }

        #endregion

        #region page operations called by the host

        /// <summary>The smallest size at which the page shows its controls.</summary>
        public virtual Size GetMinimumSize()
        {
            Size size = MinimumSize;
            if (size.IsEmpty)
                size = PreferredSize;
            return size;
        }

        /// <summary>Forgets the state of the shown object, so the page can be given another one.</summary>
        public virtual void ResetPage()
        {
            ClearAllPendingEvents();
            PageDirtyFlag = false;
        }

        /// <summary>Saves column widths, sorting and similar settings before the host closes.</summary>
        public virtual void SaveStateInformation()
        {
        }

        /// <summary>Drops the change notices and the selection that wait for the post processing.</summary>
        public virtual void ClearAllPendingEvents()
        {
            ClearRefreshEvents(true);
            DelayedSelection = null;
            CallReinitializeAll = false;
        }

        /// <summary>Removes the highlight from the selected rows of the list the page hosts.</summary>
        public virtual void ClearAllHighlightedRows()
        {
        }

        /// <summary>Reloads the shown object from the server and shows it again.</summary>
        internal virtual void RefreshData()
        {
            object afobject = AFObject;
            if (AFValid(afobject))
            {
                // Elements and element templates re-read themselves; other objects are shown again as they are.
                AFElement element = afobject as AFElement;
                AFElementTemplate template = afobject as AFElementTemplate;
                if (element != null)
                    element.Refresh();
                else if (template != null)
                    template.Refresh();
            }
            ReintializeAllInvoke();
        }

        /// <summary>Called before the context menu of the explorer opens, so the page can change it.</summary>
        public virtual void OnMenuBeforeOpening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>Called while the context menu of the explorer opens.</summary>
        public virtual void OnMenuOpening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>Called when a menu item is clicked; a page that carries the command out sets Handled.</summary>
        public virtual void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
        }

        /// <summary>Called after the menu carried out a clicked item.</summary>
        internal virtual void OnAfterMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
        }

        #endregion

        #region refresh hooks

        /// <summary>Set when the shown object itself changed, so the page is rebuilt in full.</summary>
        protected virtual bool ForceRefreshOnAFObject
        {
            get { return mForceRefreshOnAFObject; }
            set
            {
                mForceRefreshOnAFObject = value;
                if (value)
                    ReintializeAllInvoke();
            }
        }

        /// <summary>A change the page cannot apply piece by piece: the page is shown again.</summary>
        protected virtual void ForceResetAll(AFChangedEventArgs e)
        {
            ReintializeAllInvoke();
        }

        /// <summary>The values of these attributes changed after a delay; the page shows them again.</summary>
        protected virtual void UpdateTheDelayedValues(ArrayList delayedValues)
        {
        }

        /// <summary>The data references of these attributes changed: their values are read again.</summary>
        protected virtual void UpdateDataReferenceAttributeValues(AFAttributeList attributes)
        {
        }

        #endregion

        #region security and check out

        /// <summary>Locks the page when the user may not change the object.</summary>
        protected virtual void DoTheSecurityCheck(object inObj)
        {
            if (DoSecurityCheck)
                IsSecurityReadOnly = IsTheSecurityReadOnly(inObj);
        }

        /// <summary>Without a valid object there is nothing the user is kept from changing.</summary>
        protected virtual void CheckNeedToClearSecurity(object value)
        {
            if (!AFValid(value))
                IsSecurityReadOnly = false;
        }

        /// <summary>Keeps the child editing controls from taking user changes while the object is checked out.</summary>
        protected virtual void PreventChildChanges(bool lockChild)
        {
            foreach (Control control in Controls)
            {
                IGridControl gridControl = control as IGridControl;
                if (gridControl != null)
                    gridControl.PreventChanges(lockChild);
            }
        }

        /// <summary>The object checked out before an edit; the shown object unless a page names another.</summary>
        protected object CheckOutObject
        {
            get { return mCheckOutObject ?? AFObject; }
            set { mCheckOutObject = value; }
        }

        /// <summary>Names the object to check out before an edit (for example the parent of a list).</summary>
        protected void SaveCheckOutObject(object afobject)
        {
            mCheckOutObject = afobject;
        }

        /// <summary>Whether the control is one of those that stay usable without a check out.</summary>
        protected bool IsNoCheckOutControl(Control control)
        {
            return control != null && mNoCheckOutControls.Contains(control);
        }

        /// <summary>
        /// Lets a page check the object out itself; true when it did (or decided that nothing must be
        /// checked out), so the standard check out is skipped.
        /// </summary>
        protected virtual bool OverrideCheckOutTheObject(object sender)
        {
            return false;
        }

        /// <summary>The user changed a control: the object is checked out unless the page is loading.</summary>
        protected virtual void CallTheCheckOut(object sender)
        {
            if (Initializing || RefreshingControl)
                return;
            CallTheCheckOutNoInitializingCheck(sender);
        }

        /// <summary>
        /// Checks the object out before the change is written. Edits wait for Save in a property sheet,
        /// so there the page is only marked dirty. A failed check out is reported and the page shows
        /// the object again, which undoes the change in the control.
        /// </summary>
        protected override void CallTheCheckOutNoInitializingCheck(object sender)
        {
            if (IsNoCheckOutControl(sender as Control))
                return;
            bool checkedOut;
            ImmediatelyCheckedOut(sender, true, out checkedOut);
        }

        /// <summary>Checks the object out for the edit in the control; errors are shown to the user.</summary>
        protected void ImmediateCheckOut(object sender)
        {
            bool checkedOut;
            ImmediatelyCheckedOut(sender, true, out checkedOut);
        }

        /// <summary>
        /// Checks the object out for an edit. <paramref name="checkedOut"/> tells whether the object can
        /// now be changed; with <paramref name="showError"/> a failure is reported to the user.
        /// </summary>
        protected void ImmediatelyCheckedOut(object sender, bool showError, out bool checkedOut)
        {
            checkedOut = false;
            if (ReadOnly || IsSecurityReadOnly)
                return;
            if (OverrideCheckOutTheObject(sender))
            {
                checkedOut = true;
                return;
            }

            object checkOutObject = CheckOutObject;
            IAFTransactable transactable = checkOutObject as IAFTransactable;
            try
            {
                if (transactable == null || !AFValid(checkOutObject) || AFHelper.IsCheckedOut(transactable))
                {
                    checkedOut = true;
                }
                else
                {
                    CurrentlyCheckingOut = true;
                    try
                    {
                        // CheckOut tells whether the object was refreshed; a failed check out throws.
                        AFHelper.CheckOut(transactable);
                        checkedOut = AFHelper.IsCheckedOut(transactable);
                    }
                    finally
                    {
                        CurrentlyCheckingOut = false;
                    }
                    if (!checkedOut)
                        ShowEditCancelDueToCheckOut();
                }
                if (checkedOut && (!UpdateImmediately || mbTreatEditAsDirty))
                    PageDirtyFlag = true;
            }
            catch (Exception ex)
            {
                checkedOut = false;
                if (showError)
                    DisplayErrorMessage(ex);
                ReintializeAllInvoke();
            }
        }

        /// <summary>A combo box of the page changed its selection: the object is checked out for the edit.</summary>
        protected virtual void afBaseControl_combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsNoCheckOutControl(sender as Control) || mExcludedDirtyEventControls.Contains(sender as Control))
                return;
            CallTheCheckOut(sender);
        }

        /// <summary>Empties a combo box of the page; with <paramref name="clearItems"/> its choices go as well.</summary>
        protected void IntializeComboBox(ComboBox comboBox, bool clearItems)
        {
            if (comboBox == null)
                return;
            SaveInitializingState(true);
            try
            {
                if (clearItems)
                    comboBox.Items.Clear();
                comboBox.SelectedIndex = -1;
                comboBox.Text = string.Empty;
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Empties a combo box of the page and gives it the single entry <paramref name="text"/>
        /// (for example "Any"), selected; the page fills the real choices later.
        /// </summary>
        protected void IntializeComboBox(ComboBox comboBox, string text)
        {
            if (comboBox == null)
                return;
            SaveInitializingState(true);
            try
            {
                comboBox.Items.Clear();
                if (!string.IsNullOrEmpty(text))
                {
                    comboBox.Items.Add(text);
                    comboBox.SelectedIndex = 0;
                }
                else
                {
                    comboBox.SelectedIndex = -1;
                    comboBox.Text = string.Empty;
                }
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>Keeps a control (for example a view option) out of the dirty tracking of the page.</summary>
        protected void ExcludeDirtyEventControl(Control control)
        {
            if (control == null || mExcludedDirtyEventControls.Contains(control))
                return;
            mExcludedDirtyEventControls.Add(control);
            control.TextChanged -= afBaseControl_control_TextChanged;
            CheckBox checkBox = control as CheckBox;
            if (checkBox != null)
                checkBox.CheckedChanged -= afBaseControl_control_TextChanged;
            AFBaseUserControl baseControl = control as AFBaseUserControl;
            if (baseControl != null)
                baseControl.DirtyChange -= afBaseControl_control_TextChanged;
        }

        protected override void afBaseControl_control_TextChanged(object sender, EventArgs e)
        {
            if (mExcludedDirtyEventControls.Contains(sender as Control))
                return;
            base.afBaseControl_control_TextChanged(sender, e);
        }

        #endregion

        #region help and tooltips

        /// <summary>Whether the form that hosts the control shows its own help instead of the page's.</summary>
        internal static bool FormWantsToOverrideHelp(Control control)
        {
            AFFormBase form = control == null ? null : control.FindForm() as AFFormBase;
            return form != null && form.FormWantsToOverrideHelp;
        }

        protected bool FormWantsToOverrideHelp()
        {
            return FormWantsToOverrideHelp(this);
        }

        /// <summary>Shows the whole text as the control's tooltip when it does not fit the control.</summary>
        internal static void SetToolTipIfNeeded(ToolTip toolTip, Control control, string text)
        {
            if (toolTip == null || control == null)
                return;
            string tip = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                Size size = TextRenderer.MeasureText(text, control.Font);
                if (size.Width > control.ClientSize.Width || text.IndexOf('\n') >= 0)
                    tip = text;
            }
            if (!string.Equals(toolTip.GetToolTip(control), tip, StringComparison.Ordinal))
                toolTip.SetToolTip(control, tip);
        }

        #endregion
    }
}
