/*
 * Provides a picker for the tables of one AF database: a combo box of AFTable items, a tool strip
 * with New Table and Properties commands, and an optional Connect button. The constructor binds
 * the database's Tables collection, preselects the requested table by ID and builds the tool
 * strip. SetAFTables later reloads the combo box, restoring the prior selection or else falling
 * back to the requested table or the first entry. SelectionChanged records the latest selection,
 * and that selection decides whether Properties is enabled. Connection events are moved to the UI
 * thread and raised as ConnectionChange only when they come from the current selection.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using OSIsoft.AF.Asset;

    public class TablePicker : AFBasePicker
    {
        /// <summary>
        /// The database must not be null, because its Tables collection is read at once. The table
        /// may be null, in which case nothing is preselected here. The parent window is kept as the
        /// owner of the properties dialog opened by SimulatePropertiesAction.
        /// </summary>
        public TablePicker(AFDatabase database, AFTable table, IWin32Window parent)
        {
            InitializeComponent();
            this._table = table;
            this._parent = parent;

            this.AFDatabase = database;
            SetAFCollection(this.AFDatabase.Tables);
            this.AFList = this.AFDatabase.Tables;
            this.mAFTables = AFDatabase.Tables;

            // Items are matched by ID, not by reference, so a different AFTable object for the
            // same table still selects its entry. The loop does not break, so if several items
            // share the ID, the last one stays selected.
            if (null != _table)
            {
                foreach (object currentAFObject in comboBox.Items)
                {
                    AFTable comboTable = currentAFObject as AFTable;

                    if (null != comboTable && comboTable.ID == this._table.ID)
                    {
                        comboBox.SelectedItem = comboTable;
                    }
                }
            }

            ListDialogToolTip = UI.Properties.Resources.TT_ServerListDialog;

            ToolStrip = new System.Windows.Forms.ToolStrip();

            ToolStrip.GripStyle = ToolStripGripStyle.Hidden;

            // The menu must exist before the buttons are added, because AddToolBarButton takes
            // each button's image from it.
            if (mAFMenu == null)
                mAFMenu = new AFMenu();

            mNewAFTable = AddToolBarButton(ToolStrip,
              AFMenu.MenuCommand.NewTable,
              AFMenu.MenuCommand.NewTable);

            mProperties = AddToolBarButton(ToolStrip,
              AFMenu.MenuCommand.Properties,
              AFMenu.MenuCommand.Properties);

            // No selection has been recorded yet, so Properties starts disabled and New Table
            // follows ReadOnly.
            EnableToolBarButtons();

            // The handler is attached only after both buttons exist, since it tells the commands
            // apart by comparing the clicked item with the stored button references.
            ToolStrip.ItemClicked +=
              new ToolStripItemClickedEventHandler(ToolStrip_ItemClicked);
        }

        /// <summary>
        /// New Table is disabled in read-only mode. Properties depends only on the selection, so it
        /// stays available and opens the dialog with the ReadOnly flag instead.
        /// </summary>
        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated (bReadOnly);
            EnableToolBarButtons();
        }

        /// <summary>
        /// Either button may be null, because AddToolBarButton returns null when the strip is
        /// missing or the item cannot be created.
        /// </summary>
        private void EnableToolBarButtons()
        {
            if (mNewAFTable != null)
                mNewAFTable.Enabled = !ReadOnly;

            if (mProperties != null)
                mProperties.Enabled = EnableToolBarProperties();
        }

        private bool EnableToolBarConnect()
        {
            return true;
        }

        private bool EnableToolBarSetAsDefault()
        {
            AFTable afTable = mLastSelection as AFTable;
            bool bEnableToolBarButton = true;

            try
            {
                bEnableToolBarButton = (null != afTable);
            }
            catch (Exception)
            {
            }

            return bEnableToolBarButton;
        }

        /// <summary>
        /// Returns true only when the last recorded selection is an AFTable. For example, a null
        /// selection or one of another type disables Properties.
        /// </summary>
        private bool EnableToolBarProperties()
        {
            AFTable afTable = mLastSelection as AFTable;
            bool bEnableToolBarButton = true;

            try
            {
                bEnableToolBarButton = (null != afTable);
            }
            catch (Exception)
            {
            }

            return bEnableToolBarButton;
        }

        /// <summary>
        /// Treats a null image, or one whose pixels all match the top-left pixel, as blank. An
        /// exception while copying or reading the bitmap returns false, so the image is kept.
        /// </summary>
        private bool IsBlank(Image image)
        {
            if (image == null)
                return true;

            try
            {
                Bitmap b = new Bitmap(image);

                Color firstPixel = Color.AliceBlue;

                for (int i = 0; i < b.Width; i++)
                {
                    for (int j = 0; j < b.Height; j++)
                    {
                        Color currentPixel = b.GetPixel(i, j);
                        // The top-left pixel becomes the reference colour. The break ends that
                        // column's scan, and the comparison then continues in the next column.
                        if (i == 0 && j == 0)
                        {
                            firstPixel = currentPixel;
                            break;
                        }

                        if (currentPixel != firstPixel)
                            return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one tool strip item with the menu text, the menu image, a tooltip and a tag. Any
        /// exception is swallowed, and the item is returned as far as it got, which may be null or
        /// only partly set up.
        /// </summary>
        private ToolStripItem AddToolBarButton(ToolStrip toolStrip, AFMenu.MenuCommand command, object tag)
        {
            if (toolStrip == null)
                return null;

            ToolStripItem menuItem = null;

            try
            {
                string menuText = AFMenu.GetMenuText(command, false);

                menuItem = toolStrip.Items.Add(menuText);

                if (menuItem != null)
                {
                    menuItem.Tag = tag;
                    menuItem.Image = mAFMenu.GetMenuItem(command).Image;
                    if (null != menuItem.Image)
                    {
                        // A blank image adds nothing, so the item shows text only. Otherwise it
                        // shows both the image and the text.
                        menuItem.DisplayStyle = IsBlank(menuItem.Image) ?
                            ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
                    }
                    else
                    {
                        menuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    }
                    // The ampersand marks a mnemonic in menu text and is removed so it does not
                    // show in the tooltip.
                    menuItem.ToolTipText = DrawingHelper.StripAmpersand(menuText);
                }
            }
            catch (Exception)
            {
            }

            return menuItem;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The picker owns the menu it created in the constructor, so it disposes the menu
                // here and clears the reference.
                if (mAFMenu != null)
                {
                    mAFMenu.Dispose();
                    mAFMenu = null;
                }

                if (mLastSelectedAFTable != null)
                {
                    mLastSelectedAFTable = null;
                }
            }
            base.Dispose(disposing);
        }

        private void ToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e == null || e.ClickedItem == null)
                return;

            try
            {
                // Dialogs are owned by the tool strip's container when it has one, and by the
                // picker itself otherwise. The container also shows the wait cursor.
                IWin32Window parent = this;

                if (ToolStrip.Parent != null)
                {
                    ToolStrip.Parent.Cursor = Cursors.WaitCursor;
                    parent = ToolStrip.Parent;
                }

                if (object.Equals(e.ClickedItem, mNewAFTable))
                {
                    // A new table is created in the database's Tables collection. There is no
                    // parent object and no extra argument.
                    AFOperations.PerformCommand(this,
                        AFMenu.MenuCommand.NewTable,
                        this.AFDatabase.Tables,
                        null,
                        null);
                }
                else if (object.Equals(e.ClickedItem, mProperties))
                {
                    // Uses the selection recorded by SelectionChanged, not AFSelection. The null
                    // check covers a selection that is not a table.
                    AFTable afTable = (mLastSelection as AFTable);

                    if (null != afTable)
                    {
                        AFOperations.ShowProperties(parent, afTable,
                            null, null, null, ReadOnly, AFIdentity.None);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure of either command is shown to the user as an error message. The
                // click handler does not rethrow it.
                DrawingHelper.DisplayErrorMessage(null, UI.Properties.Resources.LABEL_Error, null, ex);
            }
            finally
            {
                // Runs on success and on failure, so the container's wait cursor is always reset
                // once the command ends.
                if (ToolStrip.Parent != null)
                    ToolStrip.Parent.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The base class handles the selection first. The value is then recorded so that the
        /// enabled state of Properties and the Properties command both work from the same
        /// selection.
        /// </summary>
        public override void SelectionChanged(object sender, object selection)
        {
            base.SelectionChanged(sender, selection);
            mLastSelection = selection;

            if (ToolStrip != null)
            {
                EnableToolBarButtons();
            }
        }

        /// <summary>
        /// Unlike the tool strip command, this opens the dialog for AFSelection and uses the window
        /// passed to the constructor as its owner. Afterwards it refreshes the shown object so that
        /// any edits in the dialog are reflected.
        /// </summary>
        public override void SimulatePropertiesAction()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Object parentObj = AFSelection;

                if (parentObj != null)
                {
                    AFOperations.ShowProperties(this._parent, parentObj, null, null, null, ReadOnly, AFIdentity.None);
                    UpdateSelectedObject();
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

        #region Dependent controls

        /// <summary>
        ///  Add a control that will be notified after a change in this control.
        /// </summary>
        /// <param name="picker"></param>
        internal void AddDependentControl(AFBasePicker picker)
        {
            // The list is created only when the first dependent is added. A picker that is already
            // in the list is not added again.
            if (mDependentControls == null)
                mDependentControls = new List<AFBasePicker>();

            // Avoid multiple adds

            if (!mDependentControls.Contains(picker))
                mDependentControls.Add(picker);
        }

        /// <summary>
        ///  Remove a control that will be notified after a change in this control.
        /// </summary>
        /// <param name="picker"></param>
        internal void RemoveDependentControl(AFBasePicker picker)
        {
            // Removing from a list that was never created, or removing a picker that is not in it,
            // does nothing.
            if (mDependentControls == null)
                return;

            if (mDependentControls.Contains(picker))
                mDependentControls.Remove(picker);
        }

        /// <summary>
        ///  Is the control a dependent control?
        ///  That is, one that is notified after a change in this control.
        /// </summary>
        /// <param name="picker"></param>
        protected bool IsDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
                return false;

            return mDependentControls.Contains(picker);
        }

        #endregion Dependent controls

        /// <summary>
        /// Adds the Connect button only if ShowConnect is set, no Connect button exists yet, and at
        /// least one button is already in the button order, since the new button is placed after
        /// the last one.
        /// </summary>
        protected void AddConnectButton()
        {
            if (!ShowConnect)
                return;

            if (btnConnect == null
                && mButtonOrder != null && mButtonOrder.Count > 0)
            {
                Button prevButton = GetLastButton();

                if (prevButton != null)
                {
                    btnConnect = new AFButton();

                    // Layout resources come from the btnProperties entry of AFBasePicker. The Text
                    // set below replaces that entry's caption.
                    ComponentResourceManager resources = new ComponentResourceManager(typeof(AFBasePicker));
                    resources.ApplyResources(this.btnConnect, "btnProperties");
                    this.btnConnect.Name = "btnConnect";
                    // Placed one pixel to the right of the previous button, with the same height
                    // as btnBegin, and next in tab order after it.
                    this.btnConnect.Location = new Point(prevButton.Right + 1, -1);
                    this.btnConnect.Size = new System.Drawing.Size(24, this.btnBegin.Height);
                    this.btnConnect.TabIndex = prevButton.TabIndex + 1;
                    this.btnConnect.Parent = this;
                    this.btnConnect.AutoSize = true;
                    this.btnConnect.Text = UI.Properties.Resources.BTN_Connect;

                    try
                    {
                        // AutoSize is turned off for a moment to fix the width at the larger of 24
                        // and the preferred width. For example, a preferred width of 60 gives a
                        // width of 60, and a preferred width of 18 keeps 24.
                        int width = Math.Max(btnConnect.Size.Width, btnConnect.PreferredSize.Width);
                        btnConnect.AutoSize = false;
                        btnConnect.Width = width;
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        btnConnect.AutoSize = true;
                    }

                    btnConnect.AccessibleRole = AccessibleRole.Default;
                    string accessibleName = DrawingHelper.StripAmpersandAndColon(btnConnect.Text);
                    btnConnect.AccessibleName = accessibleName;
                    btnConnect.AccessibleDescription = accessibleName;

                    this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
                    this.btnConnect.KeyUp += new System.Windows.Forms.KeyEventHandler(this.BaseDialogControl_KeyUp);
                    this.btnConnect.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BaseDialogControl_KeyDown);
                    btnConnect.VisibleChoice = ShowConnect;

                    btnConnect.UseVisualStyleBackColor = true;
                    toolTip.SetToolTip(btnConnect, accessibleName);

                    // Registering the button in the button order and in NonFixedWidthButtons lets
                    // later layout treat it like the other picker buttons, with a width that is
                    // not fixed.
                    mButtonOrder.Add(btnConnect);

                    NonFixedWidthButtons[btnConnect] = null;

                    this.Controls.Add(this.btnConnect);
                    // Child index 0 puts the button at the front of the z-order, so it draws over
                    // any sibling that overlaps it.
                    this.Controls.SetChildIndex(this.btnConnect, 0);

                    SetConnected();
                }
            }
        }

        protected bool EnableConnectButton
        {
            get
            {
                return mbEnableConnectButton;
            }

            set
            {
                mbEnableConnectButton = value;
            }
        }

        /// <summary>
        /// The tables are loaded into the combo box before the base load runs. When there are no
        /// tables, the base OnLoad is not called.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (null != AFTables)
                SetAFTables(AFTables);

            if (null != AFTables)
            {
                base.OnLoad(e);
            }
        }

        protected override string GetSelectionToolTip()
        {
            AFTable afTable = AFTable;

            if (afTable == null)
                return null;

            return null;
        }

        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();
            SetConnected();
        }

        protected void SetConnected()
        {
        }

        protected override void OnSelectionChange(SelectionChangeEventArgs e)
        {
            base.OnSelectionChange(e);
            SetConnected();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
            }
            catch (Exception error)
            {
                if (error is System.Reflection.TargetInvocationException && error.InnerException != null)
                    error = error.InnerException;

                DrawingHelper.DisplayErrorMessage(null, UI.Properties.Resources.LABEL_Error,
                    null, error);
            }
            finally
            {
                SetConnected();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The base picker reads its list of items through this property, so it sees this
        /// database's tables.
        /// </summary>
        protected override System.Collections.IList Collection
        {
            get
            {
                return this.AFTables;
            }
        }

        protected override bool AllowedInCombBox(object inObj)
        {
            if (!base.AllowedInCombBox(inObj))
                return false;

            return true;
        }

        /// <summary>
        /// This picker is bound to a database directly, so it has no system picker. Reading returns
        /// null and setting throws.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override PISystemPicker SystemPicker
        {
            get
            {
                return null;
            }

            set
            {
                throw new InvalidOperationException(UI.Properties.Resources.ERR_NotValidOperationForThisControl);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override AFDatabasePicker DatabasePicker
        {
            get
            {
                return null;
            }

            set
            {
                throw new InvalidOperationException(UI.Properties.Resources.ERR_NotValidOperationForThisControl);
            }
        }

        /// <summary>
        /// A typed view of AFSelection. It returns null when nothing is selected or the selection
        /// is not a table.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFTable AFTable
        {
            get
            {
                return AFSelection as AFTable;
            }

            set
            {
                AFSelection = value;
            }
        }

        /// <summary>
        /// The selection is restored in the finally block, so it comes back even if reloading the
        /// tables throws.
        /// </summary>
        protected override void ReinitializeAll()
        {
            if (null != AFTables)
            {
                try
                {
                    SaveSelection();
                    SetAFTables(AFTables);
                }
                finally
                {
                    RestoreSelection();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFTables AFTables
        {
            get
            {
                return mAFTables;
            }
        }

        protected void UpdateDependentControls()
        {
            if (mDependentControls == null || mDependentControls.Count <= 0)
                return;

            foreach (AFBasePicker picker in mDependentControls)
            {
                if (picker == null)
                    continue;

                bool isDisposed = picker.IsDisposed;
            }

            return;
        }

        protected override void IssueSelectionChange()
        {
            base.IssueSelectionChange();

            // Update controls that use the current selection 

            UpdateDependentControls();
        }

        /// <summary>
        /// Reloads the combo box from the tables. Events are detached first and the control is
        /// marked as initializing, so that filling the list does not act like user changes.
        /// </summary>
        protected void SetAFTables(AFTables tables)
        {
            if (null == tables)
                return;

            // Remove events here since the initialize change flag is removed
            // in the Finally block.
            RemoveAllAFEvents();

            try
            {
                this.Cursor = Cursors.WaitCursor;

                SaveInitializingState(true);

                SaveSelection();

                // Subscribes to events of the tables collection so the picker can follow changes
                // made to it.
                AddObjectEvent(AFTables);

                // Clearing the filter lets every allowed table appear in the reloaded list.
                ListFilter = null;

                SetAFCollectionToCombo(AFTables, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Fallback order: first the saved selection, then the table passed to the
                // constructor (compared by reference here), then the first item. For example, if
                // the saved table was deleted and the constructor table is not in the list, index
                // 0 is selected.
                bool bRestored = RestoreSelection();

                if (!bRestored)
                {
                    bool bFound = false;

                    if (null != AFTables && AFTables.Count > 0
                        && comboBox.Items.Count > 0)
                    {
                        foreach (object obj in comboBox.Items)
                        {
                            if (obj is AFTable
                                && (AFTable)obj == this._table)
                            {
                                comboBox.SelectedItem = obj;
                                bFound = true;
                                break;
                            }
                        }
                    }

                    if (!bFound && null != AFTables && AFTables.Count > 0
                        && comboBox.Items.Count > 0)
                    {
                        comboBox.SelectedIndex = 0;
                    }
                }

                // Initializing must end before IssueSelectionChange, or the selection change
                // raised next would be handled as part of initialization.
                RestoreInitializingState(); // Need this call here so that everything after this point works as normal

                IssueSelectionChange();

                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Creates the Connect button on first need, sets its visibility to ShowConnect and then
        /// lays the control out again for the changed button row.
        /// </summary>
        protected void ShowTheConnectButton()
        {
            if (ShowConnect && btnConnect == null)
            {
                AddConnectButton();
            }

            if (btnConnect != null)
            {
                btnConnect.IsVisible = ShowConnect;
            }

            UpdateSize();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override List<object> ExcludedFromComboBox
        {
            get
            {
                return base.ExcludedFromComboBox;
            }

            // The combo box is reloaded at once, so that a new exclusion list takes effect without
            // waiting for the next reload.
            set
            {
                base.ExcludedFromComboBox = value;

                if (null != AFTables)
                    SetAFTables(AFTables);
            }
        }

        [DefaultValue(true)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Show or hide Connect button.")]
        [Category("AF")]
        public bool ShowConnect
        {
            get
            {
                return mbShowConnectButton;
            }

            // The setter applies the change at once: it can create the Connect button, or hide or
            // show the one that exists.
            set
            {
                mbShowConnectButton = value;
                ShowTheConnectButton();
            }
        }

        [DefaultValue(true)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Enable or disable Connect button.")]
        [Category("AF")]
        public bool EnableConnect
        {
            get
            {
                return EnableConnectButton;
            }

            set
            {
                EnableConnectButton = value;
                SetConnected();
            }
        }

        /// <summary>  
        /// Refresh all AF objects.
        /// </summary>
        /// <returns>
        /// Returns true if refreshing has been successful.
        /// </returns>
        protected override bool RefreshAllObjects()
        {
            return this.RefreshAll;
        }

        /// <summary>
        /// Events may arrive on another thread. Invoke runs this handler again on the UI thread and
        /// waits for it to finish.
        /// </summary>
        protected override void connect_Changed(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                EventHandler Deleg = new EventHandler(connect_Changed);
                this.Invoke(Deleg, new object[] { sender, e });
                return;
            }

            object selection = AFSelection;

            // Only a change on the object that is currently selected is passed on. Events from any
            // other object are ignored.
            if (!object.Equals(sender, selection))
                return;

            if (null != selection)
            {
                // The combo box is redrawn so the selected item shows its new connection state.
                InvalidateTheComboBox();
            }

            OnConnectionChange(new SelectionChangeEventArgs(selection));

            SetConnected();
        }
				
        /// <summary>  
        /// Event raised when the current PI AF Server (PISystem) connection state has changed.
        /// </summary>  
        [Description("Event raised when the current PI AF Server (PISystem) connection state has changed.")]
        [Category("AF")]
        public event ConnectionChangeEventHandler ConnectionChange;

        /// <summary>  
        /// Issues an event for a connection change.
        /// </summary>
        protected virtual void OnConnectionChange(SelectionChangeEventArgs e)
        {
            // While selection changes are suspended, no ConnectionChange is raised and dependents
            // are not updated.
            if (SuspendSelectionChange)
                return;

            if (ConnectionChange != null)
            {
                ConnectionChange(this, e);
            }

            UpdateDependentControls();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TablePicker));
            this.SuspendLayout();
            // 
            // btnList
            // 
            resources.ApplyResources(this.btnList, "btnList");
            // 
            // btnProperties
            // 
            resources.ApplyResources(this.btnProperties, "btnProperties");
            // 
            // btnNew
            // 
            resources.ApplyResources(this.btnNew, "btnNew");
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            // 
            // btnFind
            // 
            resources.ApplyResources(this.btnFind, "btnFind");
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            // 
            // btnEnd
            // 
            resources.ApplyResources(this.btnEnd, "btnEnd");
            // 
            // comboBox
            // 
            resources.ApplyResources(this.comboBox, "comboBox");
            // 
            // TablePicker
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TablePicker";
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFIdentity PickerIdentity 
        { 
            // This picker always picks tables, so its identity is fixed and setting it throws.
            get { return AFIdentity.Table; } 

            set { throw new InvalidOperationException(UI.Properties.Resources.ERR_NotValidOperationForThisControl); }
        }

        protected bool mbEnableConnectButton = true;
        protected bool mbShowConnectButton = true;

        /// <summary>
        /// The table passed to the constructor. It is used to preselect an item there and as the
        /// fallback selection when a reload cannot restore the previous one.
        /// </summary>
        AFTable _table;
        protected AFTables mAFTables;
        protected AFButton btnConnect;
        protected List<AFBasePicker> mDependentControls;
        private AFTable mLastSelectedAFTable;
        private ToolStripItem mNewAFTable;
        private ToolStripItem mProperties;
        /// <summary>
        /// The latest selection passed to SelectionChanged. It decides whether Properties is
        /// enabled and which table the Properties command opens.
        /// </summary>
        private object mLastSelection;
        /// <summary>
        /// The menu is created by the picker and disposed by it. It supplies the tool strip button
        /// images.
        /// </summary>
        private AFMenu mAFMenu;
        /// <summary>
        /// The owner window for the properties dialog opened by SimulatePropertiesAction.
        /// </summary>
        private IWin32Window _parent;
    }
}
