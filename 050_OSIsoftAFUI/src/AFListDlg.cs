using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Defines a read-only dialog displaying the collections.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public class AFListDlg : AFFormBase
    {
        /// <summary>
        /// The distance between the dialog buttons in pixels.
        /// </summary>
        private const int kiButtonSpacing = 4;

        /// <summary>
        /// Holds the last object chosen by selection, double-click or OK, and is what callers read
        /// after the dialog closes. It is separate from the view's own selection.
        /// </summary>
        private object mAFSelection = null;
        private Size mAdjustedMinimumSize = new Size(0, 0);

        /// <summary>
        /// Remembers which PISystems collection has handlers attached, so that a later AFSetObject
        /// can detach them before attaching to a new one.
        /// </summary>
        private PISystems lastPiSystems = null;

        private bool mAllowEmptyListLinks = false;

        /// <summary>
        /// Creates an empty instance of an AF list dialog.
        /// </summary>
        public AFListDlg()
        {
            InitializeComponent();
            // Multi-select starts on here so the view can build its pages. OnLoad later replaces
            // it with the MultiSelect property's value.
            afViewControl.MultiSelect = true;
            afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewControl_ItemDoubleClick);
            afViewControl.ItemSelected += new ItemSelectedEventHandler(afViewControl_ItemSelected);
            afViewControl.EnsureLastItemSelected = true;

            // Resolves to the empty override below. The real key is chosen in OnLoad, once the
            // shown object is known.
            SetDefaultRegistryKey();

            // Starting value, replaced in InitializeShowDialog by a size computed from the view
            // and button sizes. OnLoad compares the two to decide whether to grow the form.
            mAdjustedMinimumSize = this.MinimumSize;

            lblStatus.Text = String.Empty;
        }


        /// <summary>
        /// Delegated event to update the buttons of the toolstrip based upon whether
        /// the AF List has all updated events data from server or not
        /// </summary>
        /// <param name="sender">The afViewControl</param>
        /// <param name="e"></param>
        private void afViewControl_UpdateStatus(object sender, AFListView.StatusArgs e)
        {
            // While the server is still sending data, Refresh stays disabled. itemRefreshUpdate is
            // set before Enabled because itemRefresh_EnabledChanged copies that flag back into
            // Enabled.
            if (e.Complete)
            {
                itemRefreshUpdate = true;
                itemRefresh.Enabled = true;
            }
            else
            {
                itemRefreshUpdate = false;
                itemRefresh.Enabled = false;
            }

            lblStatus.Text = e.StatusToShow;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tool strip may have been added to Controls in OnLoad. It is removed here so
                // it is not disposed with this form's controls.
                if (ToolStrip != null)
                    this.Controls.Remove(ToolStrip);

                if (mHiddenAFMenu != null)
                {
                    // Detaching the handler stops the view's menu from calling back into a
                    // disposed dialog.
                    mHiddenAFMenu.Opening -= mHiddenAFMenu_Opening;
                    mHiddenAFMenu = null;
                }

                if (lastPiSystems != null)
                {
                    foreach (PISystem sys in lastPiSystems)
                    {
                        sys.Changed -= Sys_Changed;
                        sys.ConnectChanged -= Sys_ConnectChanged;
                    }
                    lastPiSystems = null;
                }

                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the flag indicating the empty list links are allowed even
        /// if the parent application isn't PI system explorer.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF")]
        [Description("Gets or sets the flag indicating the empty list links are allowed even if the parent application isn't PI system explorer.")]
        public bool AllowEmptyListLinks
        {
            get { return mAllowEmptyListLinks; }
            set
            {
                mAllowEmptyListLinks = value;
                // The value is stored even when the view does not exist yet, so the getter always
                // reports what was set.
                if (afViewControl != null)
                    afViewControl.AllowEmptyListLinks = value;
            }
        }


        /// <summary>
        /// The tool tip text which should be shown when this dialog is shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        internal string DialogToolTip
        {
            get { return mDialogToolTip; }
            set { mDialogToolTip = value; }
        }

        /// <summary>
        /// Gets or sets the ToolStrip used to hold buttons for custom commands.
        /// </summary>
        internal ToolStrip ToolStrip
        {
            get { return mToolStrip; }
            set { mToolStrip = value; }
        }

        /// <summary>
        /// Indicates whether this dialog opens element properties for the selected element when double-clicking.
        /// </summary>
        internal bool TreatDoubleClickAsShowProperties
        {
            get { return mTreatDoubleClickAsShowProperties; }
            set { mTreatDoubleClickAsShowProperties = value; }
        }

        private string mDialogToolTip;
        private ToolStrip mToolStrip;
        private bool mTreatDoubleClickAsShowProperties = false;

        /// <summary>
        /// Gets or sets the attachment which allow customizations of this dialog.
        /// </summary>
        internal IAFListDialogAttachment Attachment
        {
            get { return mAttachment; }
            set { mAttachment = value; }
        }

        private IAFListDialogAttachment mAttachment;

        /// <summary>
        /// Sets the default registry key for this dialog.
        /// </summary>
        protected override void SetDefaultRegistryKey()
        {
            // Don't set anything -- we need to read all the settings here in order to show the control.
        }

        private bool OnLoadCalled { get; set; }

        /// <summary>
        /// OnLoad override
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // The registry key depends on the type of the shown collection. Each collection
                // type therefore keeps its own saved layout. Without a shown object, the base
                // default is used.
                if (Empty(RegistryKey))
                {
                    if (afViewControl != null && afViewControl.AFObject != null)
                    {
                        RegistryKey = UserSettings.RegistryKey(BaseRegistryString, afViewControl.AFObject.GetType().ToString());
                    }
                    else
                    {
                        base.SetDefaultRegistryKey();
                    }
                }

                // The base load reads the saved settings and may restore a size smaller than the
                // computed minimum. The check below corrects that.
                base.OnLoad(e);

                // Grows the form before raising MinimumSize, so that a saved size below the
                // computed minimum is not kept.
                if (mAdjustedMinimumSize.Width != MinimumSize.Width || mAdjustedMinimumSize.Height != MinimumSize.Height)
                {
                    if (this.Width < mAdjustedMinimumSize.Width) this.Width = mAdjustedMinimumSize.Width;
                    if (this.Height < mAdjustedMinimumSize.Height) this.Height = mAdjustedMinimumSize.Height;
                    this.MinimumSize = mAdjustedMinimumSize;
                }

                afViewControl.ReadOnly = ReadOnly;

                // Sets the initial OK state from whatever the view already has selected.
                CheckOKButton(afViewControl.AFSelection);

                afViewControl.HelpFile = this.HelpFile;
                afViewControl.HelpTopic = this.HelpTopic;
                afViewControl.ListTreatDoubleClickAsShowProperties = TreatDoubleClickAsShowProperties;
            }
            catch (Exception)
            {
            }
            finally
            {
                // From here on, ItemSelected events are handled. Selection changes made while
                // loading are ignored.
                OnLoadCalled = true;
            }

            if (!string.IsNullOrEmpty(DialogToolTip))
            {
                toolTip.SetToolTip(this, DialogToolTip);
            }

            // The strip is only shown when it has items. The view is moved below it so the two do
            // not overlap.
            if (ToolStrip != null && ToolStrip.Items.Count > 0)
            {
                ToolStrip.Visible = true;
                ToolStrip.Dock = DockStyle.Top;
                Controls.Add(ToolStrip);
                afViewControl.Top = ToolStrip.Bottom + afViewControl.Margin.Top;
            }

            // If setting the selection in the view changed the height, fix it.
            int height = (0 > btnOK.Top - afViewControl.Margin.Bottom - afViewControl.Top)
                             ? 0
                             : btnOK.Top - afViewControl.Margin.Bottom - afViewControl.Top;
            afViewControl.Height = height;

            afViewControl.MultiSelect = MultiSelect;

            if (Attachment != null)
            {
                // Gives the attachment the starting selection, because ItemSelected events were
                // ignored until OnLoadCalled was set.
                Attachment.SelectionChanged(this, afViewControl.AFSelection);
            }

            AdjustControls();

            // The menu is kept attached but its Opening event is cancelled. This hides the menu
            // while its commands stay reachable through the toolbar.
            if (HideContextMenu)
            {
                mHiddenAFMenu = afViewControl.ContextMenuStrip as AFMenu;
                if (mHiddenAFMenu != null)
                {
                    mHiddenAFMenu.Opening += mHiddenAFMenu_Opening;
                }
            }

            if (ShowOKCancel)
            {
                btnClose.Text = Properties.Resources.LABEL_CancelButton;
            }

            // Live status updates only occur when the list page supports them. In that case
            // Refresh starts disabled until the view reports completion.
            if (afViewControl.AFListPageUpdateStatusEnabled)
            {
                // Update label on the bottom which says status is msg received from server
                if (!lblStatus.Visible)
                {
                    lblStatus.Visible = true;
                    lblStatus.Text = Properties.Resources.MSG_AFListViewServerBufferStatusInProgress;
                }

                // Subscribe to the AF List notification events 
                afViewControl.UpdateStatus += afViewControl_UpdateStatus;


                // Buttons
                if (ToolStrip == null)
                    ToolStrip = new ToolStrip();
                bool bAdd = true;
                foreach (ToolStripItem item in ToolStrip.Items)
                {
                    // Reuses an existing Refresh button if one is present. Otherwise a new one is
                    // added below.
                    if ((AFMenu.MenuCommand)item.Tag == AFMenu.MenuCommand.Refresh)
                    {
                        itemRefresh = item;
                        itemRefresh.EnabledChanged += itemRefresh_EnabledChanged;
                        // Set before Enabled, so the EnabledChanged handler keeps the button
                        // disabled.
                        itemRefreshUpdate = false;
                        itemRefresh.Enabled = false;
                        bAdd = false;
                        break;
                    }
                }

                if (bAdd)
                {
                    int i = ToolStrip.Items.Add(new AFMenu().GetMenuItem(AFMenu.MenuCommand.Refresh));
                    ToolStripItem item = ToolStrip.Items[i];
                    itemRefresh = item;
                    itemRefresh.EnabledChanged += itemRefresh_EnabledChanged;
                    itemRefreshUpdate = false;
                    itemRefresh.Enabled = false;
                }

            }

        }

        private AFMenu mHiddenAFMenu;

        private void mHiddenAFMenu_Opening(object sender, CancelEventArgs e)
        {
            // Checked again when the menu opens, so changing HideContextMenu after load takes
            // effect.
            if (HideContextMenu)
                e.Cancel = true;
        }

        /// <summary>
        /// Adjusts the control's appearance.
        /// </summary>
        private void AdjustControls()
        {
            // Avoid the scrollbar
            afViewControl.Width = Math.Max(DrawingHelper.MinimumControlWidth, ClientSize.Width - (afViewControl.Left));

            if (ShowOK && ShowClose)
            {
                // Adjust the location of the buttons to the dialog
                btnClose.Left = Math.Max(0, afViewControl.Right - (btnClose.Width) - Padding.Right - btnClose.Margin.Right);
                btnOK.Left = Math.Max(0, btnClose.Left - (btnOK.Width) - Padding.Right - btnOK.Margin.Right - btnClose.Margin.Left);
            }
            else
            {
                // Adjust the location of just the closeButton or ok button.  This handles the case re that it looks 
                // odd to have the buttons spanning the width of the dialog when only a single button is visible.
                Button control = ShowClose ? btnClose : btnOK;
                if (control != null)
                {
                    control.Left = Math.Max(0, afViewControl.Right - (control.Width) - Padding.Right - control.Margin.Right);
                }
            }
        }


        /// <summary>
        /// Checks the status of the OK button.
        /// </summary>
        /// <param name="selection">The selection.</param>
        private void CheckOKButton(object selection)
        {
            // No selection means OK is disabled.
            if (selection == null)
            {
                btnOK.Enabled = false;
                return;
            }

            if (MultiSelect == false)
            {
                // In single-select mode, any list or array disables OK, even when it holds one
                // item.
                btnOK.Enabled = !IsArray(selection);
            }
            else
            {
                btnOK.Enabled = afViewControl.ListHasSelectedItems;
            }
        }

        /// <summary>
        /// The event handler for AFViewControl ItemSelected event.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">The event argument.</param>
        private void afViewControl_ItemSelected(object sender, SelectionChangeEventArgs e)
        {
            // Ignores events raised while the view is being filled before and during OnLoad.
            if (!OnLoadCalled)
                return;

            object selection = e.SelectedObject;
            AFSelection = selection;
            CheckOKButton(selection);

            if (Attachment != null)
            {
                Attachment.SelectionChanged(this, selection);
            }
        }

        /// <summary>
        /// The event handler for AFViewControl ItemDoubleClick event.
        /// </summary>
        /// <param name="sender">The object sender.</param>
        /// <param name="e">The event argument.</param>
        private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            object selection = e.SelectedObject;
            AFSelection = selection;

            if (TreatDoubleClickAsShowProperties)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    // Properties are only shown for a single object, never for a list or array.
                    if (selection != null && !((selection is IList) || (selection is Array)))
                    {
                        bool bOkToShowProperties = true;
                        if (afViewControl != null)
                        {
                            AFListPage alp = afViewControl.ActiveControl as AFListPage;
                            if (alp != null)
                            {
                                // When the list view already opens properties on double-click
                                // itself, this skips the call so the dialog is not shown twice.
                                if (alp.AFListView != null && alp.AFListView.TreatDoubleClickAsShowProperties == true)
                                {
                                    bOkToShowProperties = false;
                                }
                            }
                        }

                        if (bOkToShowProperties)
                        {
                            AFOperations.ShowProperties(this, selection, null, null, null, this.ReadOnly);
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
                return;
            }
            else if (TreatDoubleClickAsSelection)
            {
                // A single item closes the dialog with OK. A list falls through to the collection
                // check below.
                if (selection != null && (!((selection is IList) || (selection is Array))))
                {
                    DialogResult = DialogResult.OK;
                    return;
                }
            }

            // Dispatch the double-click on a collection interpeted as OK
            if (afViewControl.AFObject is AFCollection || afViewControl.AFObject is PISystems || afViewControl.AFObject is PIServers)
            {
                DialogResult = DialogResult.OK;
            }
        }


    /// <summary>
    /// Gets or sets selected object.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
    public object AFSelection
    {
        get { return mAFSelection; }
        set { mAFSelection = value; }
    }

    internal void SetSelection(object selection)
    {
        try
        {
            // A null value leaves the view's current selection unchanged. Errors from the view are
            // swallowed.
            if (selection!=null)
                afViewControl.AFSelection = selection;
        }
        catch (Exception)
        {
        }
    }

    private bool mMultiSelect = true;

    /// <summary>
    /// Gets or sets attributes controlling multi-select on a list in the Property Pages.
    /// </summary>
    [DefaultValue(true)]
    [Bindable(false), Browsable(true), Category("AF")]
    [Description("Used to control multi-select on a list contained within the property pages.")]
    public bool MultiSelect
    {
        get
        {
            return mMultiSelect;
        }

        set
        {
            mMultiSelect = value;
            // Changing the mode re-evaluates OK right away against the stored selection.
            CheckOKButton(AFSelection);
        }
    }

    private bool mHideContextMenu = false;

    /// <summary>
    /// Gets or sets a value indicating whether to hide the context menu of the tree view and the list view.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
    public bool HideContextMenu
    {
        get { return mHideContextMenu; }
        set { mHideContextMenu = value; }
    }

    private bool mTreatDoubleClickAsSelection = false;

    /// <summary>
    /// Gets or sets a value indicating whether double-click on a list page is the same as clicking on the OK button.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
    public bool TreatDoubleClickAsSelection
    {
        get { return mTreatDoubleClickAsSelection; }
        set { mTreatDoubleClickAsSelection = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the OK button shows.
    /// </summary>
    public bool ShowOK
    {
        get { return btnOK.Visible; }
        set { btnOK.Visible = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the Close button shows.
    /// </summary>
    internal bool ShowClose
    {
        get { return btnClose.Visible; }
        set { btnClose.Visible = value; }
    }

    private bool mShowOKCancel = false;

    /// <summary>
    /// Gets or sets a value indicating whether the OK and Cancel button show.
    /// </summary>
    public bool ShowOKCancel
    {
        get { return mShowOKCancel; }
        set
        {
            mShowOKCancel = value;
            if (value == true)
            {
                // Cancel only makes sense next to OK, so turning this on forces OK visible.
                // Turning it off does not hide OK.
                ShowOK = true;
            }
        }
    }

    /// <summary>
    /// Sets the dialog text.
    /// </summary>
    /// <param name="list">The list for which to set the dialog text.</param>
    private void SetText(IList list)
    {
        // The deleted-list check runs before the null check. Both leave the title unchanged.
        if (AFHelper.IsAFListAndIsDeleted(list))
            return;
        if (list == null)
            return;

        AFIdentity identity = AFHelper.GetIdentity(list);
        // The plural identity computed here is not used in the title. The text comes only from
        // GetIdentityString.
        switch (identity)
        {
            case AFIdentity.Element:
            case AFIdentity.ElementTemplate:
            case AFIdentity.Attribute:
                {
                    if (list != null)
                    {
                        identity = AFHelper.GetListIdentity(list);
                        identity = AFHelper.GetPluralIdentity(identity);
                    }
                }
                break;
        }

        String formatText = "{0}";
        Text = String.Format(CultureInfo.CurrentCulture, formatText, AFHelper.GetIdentityString(list));
    }

    /// <summary>
    /// Sets the collection shown by the dialog.
    /// </summary>
    /// <param name="afobject">The collection to show.</param>
    /// <param name="afcontext">The context object.</param>
    /// <param name="afpath">The path root for the dialog.</param>
    /// <param name="affilter">The filter for this dialog.</param>
    public void AFSetObject(object afobject, object afcontext, string afpath, object affilter
                           )
    {
        if (afobject == null)
            throw new ArgumentNullException("afobject");

        // Only collection types are accepted. Double-click and OK rely on this.
        if (!((afobject is AFCollection) || (afobject is PISystems) || (afobject is PIServers)))
            throw new InvalidOperationException(Properties.Resources.ERR_OnlyCollectionsAreValid);

        SetText(afobject as IList);

        if (HelpFile != null && HelpFile.Length > 0 && HelpTopic != null && HelpTopic.Length > 0)
        {
            afViewControl.HelpFile = HelpFile;
            afViewControl.HelpTopic = HelpTopic;
        }

        // Subscribes only when the collection is a different one. Repeated calls with the same
        // object do not stack duplicate handlers.
        if (afobject is PISystems && !object.Equals(lastPiSystems, afobject))
        {
            if (lastPiSystems != null)
                foreach (PISystem sys in lastPiSystems)
                {
                    sys.Changed -= Sys_Changed;
                    sys.ConnectChanged -= Sys_ConnectChanged;
                }
            foreach (PISystem sys in (afobject as PISystems))
            {
                sys.Changed += Sys_Changed;
                sys.ConnectChanged += Sys_ConnectChanged;
            }

            lastPiSystems = afobject as PISystems;
        }

        afViewControl.AFSetObject(afobject, afcontext, afpath, affilter);

        // Make sure the comboBoxes don't use CommitOnTab:
        SetCommitOnEnter(afViewControl, false);
    }

    private void Sys_ConnectChanged(object sender, EventArgs e)
    {
        // A changed or reconnected system can change which toolbar commands apply, so button
        // states are recomputed.
        ViewControl_SelectionChanged(null, null);
    }

    private void Sys_Changed(object sender, AFChangedEventArgs e)
    {
        ViewControl_SelectionChanged(null, null);
    }

    /// <summary>
    /// Sets the search object for the dialog.
    /// </summary>
    /// <param name="search">The AF search object.</param>
    /// <param name="afcontext">The context object.</param>
    /// <param name="afpath">The path root for the dialog.</param>
    /// <param name="affilter">The filter associated with the dialog.</param>
    public void SetAFSearchBase(AFSearchBase search, object afcontext, string afpath, object affilter
                               )
    {
        if (search == null)
            throw new ArgumentNullException("search");

        // The title comes from the current results. The view is given the search object itself.
        IAFList searchResults = search.SearchResults;

        SetText(searchResults);

        afViewControl.AFSetObject(search, afcontext, afpath, affilter);

        // Make sure the comboBoxes don't use CommitOnTab:
        SetCommitOnEnter(afViewControl, false);
    }

    /// <summary>
    /// Returns the AFViewControl.
    /// </summary>
    internal AFViewControl ViewControl
    {
        get
        {
            return afViewControl;
        }
    }

    /// <summary>
    /// Overriden to manipulate the form before showing it.
    /// </summary>
    protected override void InitializeShowDialog()
    {
        base.InitializeShowDialog();

        // Room for the button row, with spacing on both sides. Example: button height 23 and
        // spacing 4 give 31.
        int buttonHeight = btnOK.Height + (kiButtonSpacing * 2);
        int buttonWidth = btnClose.Right - btnOK.Left + (kiButtonSpacing * 2);

        // Calculate offset from ourselves to AFCollectionView control.
        Point ptOffset = new Point(ClientRectangle.Left, ClientRectangle.Top);
        // The gap between the window top and the client area, i.e. the title bar and border, is
        // added to the height below.
        ptOffset = PointToScreen(ptOffset);
        int offsetTop = ptOffset.Y - Top;

        Size colViewSize = afViewControl.GetMinimumSize();
        Size dialogSize = MinimumSize;

        // Takes the larger of the form's and the view's minimum size in each dimension.
        if (colViewSize.Width > dialogSize.Width)
            dialogSize.Width = colViewSize.Width;
        if (colViewSize.Height > dialogSize.Height)
            dialogSize.Height = colViewSize.Height;

        // Sets extra width/height (measured from the top of colViewer to the top of this control).
        dialogSize.Width = dialogSize.Width + afViewControl.Location.X;
        if (dialogSize.Width < buttonWidth)
            dialogSize.Width = buttonWidth;

        // Example: a view minimum of 200, button row 31, title gap 30 and view top 10 give a
        // height of 271.
        dialogSize.Height = dialogSize.Height + (buttonHeight + offsetTop + afViewControl.Location.Y);

        mAdjustedMinimumSize = dialogSize;

        // Pushes a selection set before showing into the view, and enables OK only if the view
        // accepted it.
        afViewControl.AFSelection = AFSelection;
        
        btnOK.Enabled = afViewControl.AFSelection != null;

        if (CommandsAsButtons != null && CommandsAsButtons.Count > 0)
        {
            if (ToolStrip == null)
            {
                ToolStrip = new ToolStrip();
                ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
                ToolStrip.AccessibleName = "toolStrip1";
                ToolStrip.Name = "toolStrip1";
            }
            ToolStrip.Renderer = new CustomToolStripMenuRenderer();

            int i = 0;
            buttonsForMenuCommands = new List<ToolStripItem>();

            foreach (AFMenu.MenuCommand cmd in CommandsAsButtons)
            {
                ToolStripItem item = ViewControl.GetMenuItem(cmd);
                // Command buttons are inserted at the front, in list order, ahead of any items
                // already on the strip.
                ToolStrip.Items.Insert(i, item);
                buttonsForMenuCommands.Add(item);
                ++i;
            }

            // Button states follow the view's selection from now on.
            ViewControl.SelectionChanged += ViewControl_SelectionChanged;
        }
    }

    internal List<AFMenu.MenuCommand> CommandsAsButtons { get; set; }
    private List<ToolStripItem> buttonsForMenuCommands = null;

    /// <summary>
    /// Updates the enabled state of the buttons that correspond to menu commands.
    /// </summary>
    /// <param name="sender">Causes this event. </param>
    /// <param name="e"></param>
    private void ViewControl_SelectionChanged(object sender, EventArgs e)
    {
        if (buttonsForMenuCommands != null)
        {
            // Refreshes the command state before each button reads its enabled flag.
            ViewControl.MenuNeedsSetting();
            foreach (ToolStripItem item in buttonsForMenuCommands)
            {
                // MergeIndex is read as the menu command this button runs.
                item.Enabled = ViewControl.IsMenuCommandEnabled((AFMenu.MenuCommand)item.MergeIndex);
            }
        }
    }

    /// <summary>
    /// Overriden to manipulate the form after it closes after calling ShowDialog.
    /// </summary>
    /// <param name="dr">The dialog return.</param>
    protected override void EndShowDialog(DialogResult dr)
    {
        base.EndShowDialog(dr);
    }

    /// <summary>
    /// Defines OK button click.
    /// </summary>
    /// <param name="sender">The object sender.</param>
    /// <param name="e">The event argument.</param>
    private void btnOK_Click(object sender, EventArgs e)
    {
        object selection = afViewControl.AFSelection;

        if (selection != null)
        {
            AFSelection = selection;

            // In single-select mode a list cannot be confirmed. DialogResult is set to None so the
            // dialog stays open.
            if (!MultiSelect && IsArray(selection))
            {
                DialogResult = DialogResult.None;
                return;
            }

            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>Lets you process help requests.</summary>
    /// <param name="hevent">Help event arguments.</param>
    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        // Change the default help location
        base.OnHelpRequested(hevent);

        if (hevent.Handled == true)
            return;


        // Shows the given topic. Without a topic, the help file's contents page is shown instead.
        if (HelpFile != null && HelpFile.Length > 0)
        {
            if (HelpTopic != null && HelpTopic.Length > 0)
            {
                AFHelp.ShowHelpTopic(HelpFile, HelpTopic);
            }
            else
            {
                AFHelp.ShowHelpToc(HelpFile);
            }
        }
        else
        {
            // When no help file is set, the product's default help file and page are used.
            AFHelp.ShowHelpTopic("AF.chm", "GUID-21B52B10-20E6-4039-B358-E0159ECA76C2.html");
        }

        hevent.Handled = true;
    }

    /// <summary>
    /// Returns if an object is an AF collection or not.
    /// </summary>
    /// <param name="selection">The list to be evaluated.</param>
    private bool IsArray(object selection)
    {
        if (selection == null)
            return false;

        IList list = selection as IList;
        if (list != null)
        {
            // In multi-select mode an empty list does not count as an array. In single-select mode
            // any list does, even an empty one.
            if (MultiSelect == false || list.Count > 0)
                return true;
        }

        return selection.GetType().IsArray;
    }


        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);

            // Keeps the view's read-only state in step when the dialog's state changes after load.
            afViewControl.ReadOnly = bReadOnly;
        }

        /// <summary>
        /// Internal method to refresh the collection
        /// </summary>
        internal void RefreshViewControlCollection()
        {
            // Refresh stays disabled until the view reports the reload is complete.
            if (afViewControl.AFListPageUpdateStatusEnabled)
            {
                itemRefreshUpdate = false;
                itemRefresh.Enabled = false;
            }

            lblStatus.Text = Properties.Resources.MSG_AFListDLgStatusRefreshStarted;

            afViewControl.RefreshTheCollection();
        }


        /// <summary>
        /// The state Refresh is allowed to have. EnabledChanged forces the button back to this
        /// value.
        /// </summary>
        private bool itemRefreshUpdate = true;

        private ToolStripItem itemRefresh;

        /// <summary>
        /// Updates the server busy flag for the buttons on the toolstrip depending on whether anything is 
        /// being updated by the server
        /// </summary>
        /// <param name="sender">Causes this event. </param>
        /// <param name="e"></param>
        void itemRefresh_EnabledChanged(object sender, EventArgs e)
        {
            // Don't let the buttons be enabled if the AF List has not completed downloading all event data
            // from the server
            itemRefresh.Enabled = itemRefreshUpdate;
        }

        #region Controls

        private AFViewControl afViewControl;
        private Button btnClose;
        private Button btnOK;
        private ToolTip toolTip;
        private AFLabel lblStatus;
        private IContainer components;

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFListDlg));
            this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblStatus = new OSIsoft.AF.UI.AFLabel();
            this.SuspendLayout();
            // 
            // afViewControl
            // 
            resources.ApplyResources(this.afViewControl, "afViewControl");
            this.afViewControl.BackColor = System.Drawing.Color.Transparent;
            this.afViewControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.afViewControl.DisplayPathLabel = false;
            this.afViewControl.HelpContext = ((long)(0));
            this.afViewControl.Name = "afViewControl";
            this.afViewControl.RegistryID = "AFListDlg";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.CausesValidation = false;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblStatus.Name = "lblStatus";
            // 
            // AFListDlg
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.afViewControl);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOK);
            this.MinimizeBox = false;
            this.Name = "AFListDlg";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Controls
    }
}
