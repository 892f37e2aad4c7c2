using OSIsoft.AF.Asset;
using System;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base user control used in the AFUserControl framework.  It provides simple type selection editing.
    /// </summary>
    public partial class AFValueTypedCell : AFBaseEditControl, IContextMenuContainer
    {
        #region Local Variables
        //...Reduces the flicker when resetting the editing.
        protected bool mResetEditing = false;
        //...Sets up allowing the tooltip to be requested for display in postprocess.
        protected bool mShowTheToolTip = false;
        //...Tells the postprocess to reset the tooltip
        protected bool mResetToolTip = false;
        //...Tells the postprocess to update the size and locations of the built in controls
        protected bool mUpdateTheSizeAndPositions = false;
        //...Tells the postprocess to rebuild the dropdown contents
        protected bool mbRebuildDropDownContents = false;
        //...Indicates that the value member is readonly
        protected bool mReadOnly = false;
        //...Indicates that the edited object should have a value extracted
        private bool mConvertEditedObject = false;
        #region DropDownMenu
        private AFContextMenuStrip mContextMenuDropDown = null;

        public int DisplayDigits { get; set; } = -5;

        //...The key to bring up the dropdown
        protected Keys kDisplayDropdownKey = Keys.Control | Keys.T;

        //...The database
        protected AFDatabase mAFDatabase = null;
        //...This is set when the dropdown menu item is selected
        protected object mMenuSelectedObject = null;
        //...Indicates that the type was set via click or keyboard
        protected bool mbValueMenuSelectedObject = false;
        //...The type of object that this user control represents
        private AFType mAFType = new AFType(null);
        #endregion
        #region Button
        //...The size allocated for the button
        protected Size mButtonSize = new Size(21, 21);
        //...Indicates that the buttons should be displayed.
        protected bool mbTypeButtonVisible = false;
        #endregion
        #region Keyboard Navigation
        //...Flags indicating the tab and shift keys are involved in the current conversion
        protected bool mTabPressed = false;
        protected bool mShiftPressed = false;
        #endregion
        #region Text Cue
        private ImageList mImageList = null;
        private bool mDisplayTextVisualizerCue = false;
        private string mTextCue = null;
        private Color mTextCueColor = SystemColors.InactiveCaptionText;
        protected bool mUseTodayForDefaultTime = false;
        #endregion
        private AFDatabase mOldEventDatabase = null;
        protected bool mParentHandlesPassingCharacters = false;
        private bool mIgnoreValidating = false;

        private bool mIsStringConvertibleType = false;

        private bool mHasValueEditor = false;
        private object mValueEditorTag = null;

        private bool mTestForDuplicateInitializeObject;

        #endregion

        //...Initialize the control
        public AFValueTypedCell()
        {
            // The constructor walks Controls after InitializeComponent, so the designer children
            // (btnDialog, btnTypes, afValueCell) must exist before the handlers are attached here;
            // Dispose detaches the same set in the same way.
            InitializeComponent();

            // this image list will be used for the button images
            mImageList = new ImageList();
            mImageList.ColorDepth = ColorDepth.Depth8Bit;
            mImageList.ImageSize = new Size(14, 14);
            mImageList.TransparentColor = Color.Magenta;
            Bitmap bitmap = OSIsoft.AF.UI.Properties.Resources.afimagePicker;
            mImageList.Images.AddStrip(bitmap);

            //...adds events to the controls we added
            for (int index = 0; index < Controls.Count; index++)
            {
                Control control = Controls[index];
                if (control != null)
                {
                    control.Validating += new CancelEventHandler(control_Validating);
                    control.Validated += new EventHandler(control_Validated);
                    //...the text box is a special case
                    if (!(control is TextBox))
                        control.TextChanged += new EventHandler(afBaseControl_control_TextChanged);
                    //...the focus is different
                    control.GotFocus += new EventHandler(control_GotFocus);
                    control.LostFocus += new EventHandler(control_LostFocus);

                    // Only children implementing IGridControl raise CancelEdit and Commit; those
                    // are routed to control_CancelEdit and control_Commit so the commit passes
                    // through IssueCommit here.
                    IGridControl gridControl = control as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.CancelEdit += new CancelEditEventHandler(control_CancelEdit);
                        gridControl.Commit += new CommitEventHandler(control_Commit);
                    }
                }
            }

            // The value cell's dialog, file and data table events are re-raised from this control
            // so a host only subscribes to the outer cell.
            afValueCell.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(afValueCell_DialogButtonPressed);
            afValueCell.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(afValueCell_DialogButtonPressing);
            afValueCell.DialogButtonClick += new AFBaseUserControl.DialogButtonClickEventHandler(afValueCell_DialogButtonClick);
            afValueCell.AFFileUpdated += new AFValueCell.AFFileUpdatedEventHandler(afValueCell_AFFileUpdated);
            afValueCell.DataTableUpdated += new AFValueCell.DataTableUpdatedEventHandler(afValueCell_DataTableUpdated);
            btnDialog.Click += btnDialog_Click;

            // The image list must be assigned before ImageIndex is set, or index 0 has nothing to
            // refer to; Dispose clears ImageList on the button before disposing the list.
            btnDialog.ImageList = mImageList;
            btnDialog.ImageIndex = 0;
            btnDialog.ImageAlign = ContentAlignment.BottomRight;
            // The dialog button starts hidden; UpdateSizeAndPositions only reserves width for it
            // once IsVisible is true.
            btnDialog.Visible = false;

            // The drop down must be SetStyle so that self does not take focus
            mContextMenuDropDown = new AFContextMenuStrip();
            //
            // mContextMenuDropDown
            //
            mContextMenuDropDown.SuspendLayout();
            mContextMenuDropDown.Name = "mContextMenuDropDown";
            mContextMenuDropDown.RightToLeft = RightToLeft.No;
            mContextMenuDropDown.ShowImageMargin = false;
            mContextMenuDropDown.Size = new System.Drawing.Size(128, 48);
            mContextMenuDropDown.ResumeLayout(false);
            // set the flag that allows the menu to be run from this control
            mContextMenuDropDown.ContextMenuContainer = this;
            mContextMenuDropDown.CausesValidation = false;

            // The button size is read back from the designer-sized btnTypes, so it reflects the
            // resource-applied size rather than the 21 by 21 default.
            mButtonSize = btnTypes.Size;
        }

        private void btnDialog_Click(object sender, EventArgs e)
        {
            // The dialog button does nothing unless a value editor is enabled and a tag has been
            // supplied for it.
            if (HasValueEditor && ValueEditorTag != null)
            {
                OnDialogButtonPressed(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        private void afValueCell_DataTableUpdated(object sender, EventArgs e)
        {
            this.OnDataTableUpdated(e);
        }

        private void afValueCell_AFFileUpdated(object sender, EventArgs e)
        {
            this.OnAFFileUpdated(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The database Changed handler is detached first so a later database change cannot
                // call into a disposed control.
                DisarmDatabaseEvent();
                if (mContextMenuDropDown != null)
                {
                    mContextMenuDropDown.Dispose();
                    mContextMenuDropDown = null;
                }
                //...remove events from the controls - allows them to dispose properly.
                for (int index = 0; index < Controls.Count; index++)
                {
                    Control control = Controls[index];
                    if (control != null)
                    {
                        control.Validating -= new CancelEventHandler(control_Validating);
                        control.Validated -= new EventHandler(control_Validated);

                        //...the text box is a special case
                        if (!(control is TextBox))
                            control.TextChanged -= new EventHandler(afBaseControl_control_TextChanged);

                        //...the focus is different
                        control.GotFocus -= new EventHandler(control_GotFocus);
                        control.LostFocus -= new EventHandler(control_LostFocus);

                        IGridControl gridControl = control as IGridControl;
                        if (gridControl != null)
                        {
                            gridControl.CancelEdit -= new CancelEditEventHandler(control_CancelEdit);
                            gridControl.Commit -= new CommitEventHandler(control_Commit);
                        }
                    }
                }

                if (components != null)
                    components.Dispose();
                // ImageList is cleared on the button before the list is disposed so the button
                // never holds a disposed list.
                if (btnDialog != null)
                    btnDialog.ImageList = null;
                if (mImageList != null)
                    mImageList.Dispose();
                mImageList = null;
            }
            base.Dispose(disposing);
        }

        private void afValueCell_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            this.OnDialogButtonPressing(e);
        }

        private void afValueCell_DialogButtonPressed(object sender, EventArgs e)
        {
            this.OnDialogButtonPressed(e);
        }

        #region Text Cue
        /// <summary>
        /// Gets/sets a flag that determines the visibility of the text visualizer cue (displayed within the control) 
        /// when the control gets focus but is still empty. 
        /// </summary>
        [DefaultValue(false)]
        [Bindable(false), Browsable(false), Category("AF"),
         Description("Gets or sets the text used as the text cue for the control."),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DisplayTextVisualizerCue
        {
            get { return mDisplayTextVisualizerCue; }
            set
            {
                mDisplayTextVisualizerCue = value;
                afValueCell.DisplayTextVisualizerCue = value;
            }
        }

        /// <summary>
        /// Gets/sets the text to be displayed as the text cue. 
        /// </summary>
        [DefaultValue(null)]
        [Bindable(false), Browsable(false), Category("AF"),
         Description("Gets or sets the text used as the text cue for the control."),
         Localizable(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TextCue
        {
            get { return mTextCue; }
            set
            {
                mTextCue = value;
                afValueCell.TextCue = value;
            }
        }

        /// <summary>
        /// Gets/sets the text color to be used for the text cue.
        /// If not set, the color is set to a default color that contrasts with the specified BackColor.
        /// </summary>
        [DefaultValue(typeof(Color), "InactiveCaptionText")]
        [Bindable(false), Browsable(false), Category("AF"),
         Description("Gets or sets the text color of the text cue."),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TextCueColor
        {
            get { return mTextCueColor; }
            set
            {
                mTextCueColor = value;
                afValueCell.TextCueColor = value;
            }
        }

        #endregion

        /// <summary>
        /// The assumption is that the time is local when the date time is entered. 
        /// This determines if the time entered should be converted to universal with minValue as default or if today at midnight should be used instead.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("Gets or sets the flag indicating that today (at midnight) should be used as default time. If the flag is false then DateTime.MinValue will be used.")]
        public bool UseTodayForDefaultTime
        {
            get { return mUseTodayForDefaultTime; }
            set
            {
                mUseTodayForDefaultTime = value;
                afValueCell.UseTodayForDefaultTime = value;
            }
        }

        /// <summary>
        /// Identifies if the value member is an array
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsArray
        {
            get { return afValueCell.IsArray; }
        }

        internal void ClearControl(bool bInitializeObject, bool bPreserveSettings)
        {
            // The array flag is captured before clearing so that, when settings are preserved, the
            // finally block restores it even if a clear call throws.
            bool bWasAnArray = IsAnArray;
            try
            {
                // clear the base control
                base.ClearControl(bInitializeObject);
                // clear the value cell
                afValueCell.ClearControl(bInitializeObject, bPreserveSettings);
                // The type button is hidden only when settings are not preserved; a preserving
                // clear keeps the current button layout.
                if (bPreserveSettings == false)
                    //...clear the type boxes
                    TypeButtonVisible = false;
            }
            finally
            {
                if (bPreserveSettings == true)
                    IsAnArray = bWasAnArray;
            }
        }

        /// <summary>
        /// This overload never preserves settings: it always hides the type button.
        /// </summary>
        internal override void ClearControl(bool bInitializeObject)
        {
            //...clear the base control
            base.ClearControl(bInitializeObject);
            //...clear the value cell
            afValueCell.ClearControl(bInitializeObject);
            //...clear the type box
            TypeButtonVisible = false;
        }

        #region ShowTheToolTip and RebuildDropDownContents
        /// <summary>
        /// Set for the control to rebuild the dropdown context menu in PostProcess
        /// </summary>
        internal bool RebuildDropDownContents
        {
            get { return mbRebuildDropDownContents; }
            set
            {
                // Only a true value schedules a post-process pass; setting false just clears the
                // request.
                mbRebuildDropDownContents = value;
                // cause a postprocess events
                if (value == true) SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Set for the control to display the tooltip in PostProcess
        /// </summary>
        protected bool ShowTheToolTip
        {
            get { return mShowTheToolTip; }
            set
            {
                mShowTheToolTip = value;
                // cause a postprocess events
                if (value == true) SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Pump messages in the queue for this object.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            //...Do the registered event
            base.ExecutePostProcessEvent();

            //...Rebuild the context menu if requested (when the AFDatabase changes)
            if (RebuildDropDownContents == true)
            {
                // Each request flag is reset before its work runs, so a rebuild that throws is not
                // retried on every later pass.
                RebuildDropDownContents = false;
                // A rebuild failure is swallowed so the remaining post-process steps still run.
                try { mContextMenuDropDown.RebuildTypesDropDown(true); }
                catch (System.Exception) { }
            }
            try
            {
                //...Reset the state of the editing if requested
                if (ResetEditing == true)
                {
                    ResetEditing = false;
                    // ResetEditing defers SetEditing(true) to the post-process pass, reducing
                    // flicker compared with resetting at once.
                    afValueCell.SetEditing(true);
                }
                //...Show the Type tooltip
                if (ShowTheToolTip == true)
                {
                    // After showing the tooltip, mResetToolTip makes the same pass re-register the
                    // type tooltip text on btnTypes.
                    ShowTheToolTip = false;
                    ShowToolTip();
                    mResetToolTip = true;
                }
                //...Reset the state of the tooltip
                if (mResetToolTip == true)
                {
                    mResetToolTip = false;
                    toolTip.SetToolTip(btnTypes, GetTypeToolTip());
                }
            }
            catch (System.Exception) { }

            // Layout runs outside the try so it still happens when a tooltip step throws.
            if (UpdateTheSizeAndPositions == true)
            {
                UpdateTheSizeAndPositions = false;
                UpdateSizeAndPositions();
            }
        }
        #endregion

        #region DropImmediately
        /// <summary>
        /// Gets/sets the flag indicating that the dropdown context menu will show on receiving focus.  
        /// If false the dropdown context menu will appear when the dropdown button is pressed or the hotkey combination is entered.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("If true the dropdown appears immediately on receiving focus, otherwise not until the next mouse down.")]
        public bool DropImmediately
        {
            // With no value cell the flag reads true, matching the DefaultValue(true).
            get { return ((afValueCell == null) || (afValueCell.DropImmediately == true)) ? true : false; }
            set
            {
                afValueCell.DropImmediately = value;
            }
        }
        #endregion


        #region AFFileUpdated
        /// <summary>
        /// Handler for relaying the AF File to the standalone control
        /// </summary>
        /// <param name="sender">The calling object</param>
        /// <param name="e">No attributes</param>
        public delegate void AFFileUpdatedEventHandler(object sender, EventArgs e);

        [Category("AF"), Description("Event Handler for when the AF File is updated by the user.")]
        public event AFFileUpdatedEventHandler AFFileUpdated;

        protected virtual void OnAFFileUpdated(EventArgs e)
        {
            if (AFFileUpdated != null)
                AFFileUpdated(this, e);
        }
        #endregion

        #region DataTableUpdated
        /// <summary>
        /// Handler for relaying the DataTable Updated to the parent
        /// </summary>
        /// <param name="sender">The calling object</param>
        /// <param name="e">No attributes</param>
        public delegate void DataTableUpdatedEventHandler(object sender, EventArgs e);

        [Category("AF"), Description("Event Handler for when the data table is updated by the user.")]
        public event DataTableUpdatedEventHandler DataTableUpdated;

        protected virtual void OnDataTableUpdated(EventArgs e)
        {
            if (DataTableUpdated != null)
                DataTableUpdated(this, e);
        }
        #endregion

        #region IssueCancelIfEditing
        /// <summary>
        /// Gets/sets the flag indicating that a cancel should be issued if the user is editing and clears the cell.
        /// If the user has not fully completed editing the cell then canceling will prevent leaving the cell without committing or canceling.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("If set and the user cancels the edit, then editing will be canceled regardless of the IgnoreCancelKey. ")]
        public override bool IssueCancelIfEditing
        {
            get { return afValueCell.IssueCancelIfEditing; }
            set { afValueCell.IssueCancelIfEditing = value; }
        }
        #endregion

        #region TypeSelected
        /// <summary>
        /// Handler for when the type button is selected.
        /// </summary>
        [Category("AF"), Description("Event raised when the type button is selected.")]
        public event TypeSelectedHandler TypeSelected;

        /// <summary>
        /// Invoke the event handler.
        /// </summary>
        /// <param name="e">The selected type</param>
        protected virtual void OnTypeSelected(TypeSelectedArgs e)
        {
            if (TypeSelected != null)
                TypeSelected(this, e);
        }
        #endregion

        #region ConvertBetweenLocalAndUniversalTime
        /// <summary>
        /// Gets/sets the flag indicating that self control should convert to local time for display, uses the local time.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("If set, the time will be converted to local time for display purposes.")]
        public override bool ConvertBetweenLocalAndUniversalTime
        {
            get { return afValueCell.ConvertBetweenLocalAndUniversalTime; }
            set { afValueCell.ConvertBetweenLocalAndUniversalTime = value; }
        }
        #endregion

        #region TypeButtonVisible
        /// <summary>
        /// Gets/sets the flag indicating that self control should be displayed.
        /// Generally this will override any hide defaults the context menu provides.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("Sets the visibility of the type button.")]
        public bool TypeButtonVisible
        {
            get { return mbTypeButtonVisible; }
            set
            {
                bool bResetScroll;
                // The rebuild and scroll reset only run when visibility actually flips; layout is
                // re-requested on every set.
                bResetScroll = !(mbTypeButtonVisible == value);
                mbTypeButtonVisible = value;
                btnTypes.IsVisible = mbTypeButtonVisible;
                //...reset the visibility of the two buttons
                if (bResetScroll == true)
                {
                    // The types menu is rebuilt only when the button becomes visible, since the
                    // menu is opened from that button.
                    if (btnTypes.IsVisible == true)
                        if (mContextMenuDropDown != null)
                            mContextMenuDropDown.RebuildTypesDropDown(true);
                    ResetScroll();
                }
                UpdateTheSizeAndPositions = true;
            }
        }

        /// <summary>
        /// Set for the control to resize, recalculate the position of the buttons in PostProcess
        /// </summary>
        protected bool UpdateTheSizeAndPositions
        {
            get { return mUpdateTheSizeAndPositions; }
            set
            {
                mUpdateTheSizeAndPositions = value;
                // cause a postprocess events
                if (value == true) SetPostProcessEvent();
            }
        }
        #endregion

        #region TypeButtonEnabled
        /// <summary>
        /// Gets/sets the flag indicating if the Type button is enabled.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true), Browsable(true), Category("AF")]
        public bool TypeButtonEnabled
        {
            get { return btnTypes.Enabled; }
            set { btnTypes.Enabled = value; }
        }
        #endregion

        #region AFDatabase and RebuildNonComplexTypesDropDown
        /// <summary>
        /// Setup the database changed event handling
        /// </summary>
        private AFDatabase OldEventDatabase
        {
            get { return mOldEventDatabase; }
            set { mOldEventDatabase = value; }
        }

        private void DisarmDatabaseEvent()
        {
            try
            {
                // Unsubscribes from the previous database and always forgets it, so a later
                // ArmDatabaseEvent with the same database subscribes again.
                if (mOldEventDatabase != null)
                {
                    mOldEventDatabase.Changed -= database_Changed;
                }
                mOldEventDatabase = null;
            }
            catch (System.Exception) { }
        }

        private void ArmDatabaseEvent(AFDatabase database)
        {
            // A null database simply disarms; there is nothing to listen to.
            if (database == null)
            {
                DisarmDatabaseEvent();
                return;
            }
            try
            {
                // Re-arming with the same database is a no-op, so the handler is never attached
                // twice to one database.
                if (database != mOldEventDatabase)
                {
                    DisarmDatabaseEvent();
                    mOldEventDatabase = database;
                    mOldEventDatabase.Changed += database_Changed;
                }
            }
            catch (System.Exception) { }
        }

        private void database_ChangedEvent(object sender, AFChangedEventArgs e)
        {
            try
            {
                // Marshals the change notification onto the UI thread with Invoke, which blocks
                // the caller until the handler has run.
                if (this.InvokeRequired)
                {
                    AFBaseUserControl.ChangedDelegate clickDelegate = new AFBaseUserControl.ChangedDelegate(database_ChangedEvent);
                    this.Invoke(clickDelegate, sender, e);
                }
                else
                {
                    database_Changed(sender, e);
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Handles the change event
        /// </summary>
        private void database_Changed(object sender, AFChangedEventArgs e)
        {
            // The types menu is rebuilt only on a full refresh or when an enumeration set changes,
            // since those supply the menu entries.
            if ((e.Action == AFChangeAction.Refresh) || (e.IsSubObjectEvent == true && e.Identity == AFIdentity.EnumerationSet))
                RebuildTypesDropDown();
        }
        /// <summary>
        /// The database for PI System Explorer for which the control is associated
        /// </summary>
        [Browsable(false), Bindable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFDatabase AFDatabase
        {
            get { return mAFDatabase; }
            set
            {
                bool bRebuildTypes;
                // object.Equals treats two nulls as equal, so clearing an already-null database
                // does not schedule a rebuild.
                bRebuildTypes = !object.Equals(mAFDatabase, value);
                mAFDatabase = value;
                // Events are armed on every set, but ArmDatabaseEvent ignores a database that is
                // already armed.
                ArmDatabaseEvent(mAFDatabase);
                if (afValueCell != null) afValueCell.AFDatabase = value;
                if ((bRebuildTypes == true) && (mContextMenuDropDown != null))
                {
                    mContextMenuDropDown.AFDatabase = value;
                    // A database change always resets the menu to include null and exclude object
                    // before the rebuild.
                    mContextMenuDropDown.IncludeNull = true;
                    mContextMenuDropDown.IncludeObject = false;
                    RebuildDropDownContents = true;
                }
            }
        }

        public void RebuildNonComplexTypesDropDown(bool bIncludeNull)
        {
            if (mContextMenuDropDown != null)
                mContextMenuDropDown.RebuildNonComplexTypesDropDown(bIncludeNull);
        }
        #endregion

        #region ShowBasicAndArrayTypesOnly
        /// <summary>
        /// Tells the context menu to only show the basic types (primitives) and array types
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("If set only shows the basic types and excludes the complex objects.")]
        public bool ShowBasicAndArrayTypesOnly
        {
            get { return ((mContextMenuDropDown != null) && (mContextMenuDropDown.ShowBasicAndArrayTypesOnly == true)) ? true : false; }
            set { if (mContextMenuDropDown != null) mContextMenuDropDown.ShowBasicAndArrayTypesOnly = value; }
        }
        #endregion

        #region IncludeNull
        /// <summary>
        /// Gets/sets a flag indicating that the null selection should be included in the menu.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("Includes null selection in the menu selections.")]
        public bool IncludeNull
        {
            get { return ((mContextMenuDropDown != null) && (mContextMenuDropDown.IncludeNull == true)) ? true : false; }
            set { if (mContextMenuDropDown != null) mContextMenuDropDown.IncludeNull = value; }
        }
        #endregion

        #region IncludeObject
        /// <summary>
        /// Gets/sets a flag indicating that the object selection should be included in the menu.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("Includes object selection in the menu selections.")]
        public bool IncludeObject
        {
            get { return ((mContextMenuDropDown != null) && (mContextMenuDropDown.IncludeObject == true)) ? true : false; }
            set { if (mContextMenuDropDown != null) mContextMenuDropDown.IncludeObject = value; }
        }
        #endregion

        #region UseAnythingForObject
        /// <summary>
        /// Gets/sets a flag indicating that the display should use the anything string for display of an object.
        /// </summary>
        [DefaultValue(true)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("If an object type is displayed then the anything string is used instead of object.")]
        public bool UseAnythingForObject
        {
            get { return ((mContextMenuDropDown == null) || (mContextMenuDropDown.UseAnythingForObject == true)) ? true : false; }
            set { if (mContextMenuDropDown != null) mContextMenuDropDown.UseAnythingForObject = value; }
        }
        #endregion

        #region RebuildTypesDropDown
        private delegate void RebuildTypesDropDownDelegate();
        /// <summary>
        /// Synchronous calling of the RebuildTypesDropDown.
        /// </summary>
        public void RebuildTypesDropDown()
        {
            // Called from another thread, this re-enters itself on the UI thread; the rebuild
            // itself is deferred to post-processing.
            if (this.InvokeRequired)
            {
                AFValueTypedCell.RebuildTypesDropDownDelegate clickDelegate = new AFValueTypedCell.RebuildTypesDropDownDelegate(RebuildTypesDropDown);
                this.Invoke(clickDelegate);
            }
            else
            {
                // this typeName may be the same (noop or assembly change, but its members may have changed.
                if (mContextMenuDropDown != null) RebuildDropDownContents = true;
            }
        }
        #endregion

        #region TextReadOnly
        /// <summary>
        /// Gets/sets the flag that will disable the text box
        /// </summary>
        [DefaultValue(false)]
        [Bindable(false), Browsable(true), Category("AF")]
        public bool TextReadOnly
        {
            get { return afValueCell.TextReadOnly; }
            set { afValueCell.TextReadOnly = value; }
        }
        #endregion

        #region ResetEditing
        /// <summary>
        /// Set for the control to reset the editing in PostProcess
        /// </summary>
        protected bool ResetEditing
        {
            get { return mResetEditing; }
            set
            {
                mResetEditing = value;
                // cause a postprocess events
                if (value == true) SetPostProcessEvent();
            }
        }
        #endregion

        /// <summary>
        /// Handles changes to the default text border style.
        /// </summary>
        internal BorderStyle TextBorderStyle
        {
            get { return afValueCell.BorderStyle; }
            set { afValueCell.BorderStyle = value; }
        }

        protected void UpdateSizeAndPositions()
        {
            try
            {
                Point loc = new Point(0, 0);
                afValueCell.Location = loc;
                // Layout reserves right-edge space for each visible button, square with the value
                // cell's button height. Example: width 200 and height 21 with both buttons gives
                // value cell 158, dialog at 158, types at 179.
                if (btnTypes.IsVisible == true)
                {
                    //...reset the size of the buttons - ignoring the sizing of the Designer initialize
                    btnTypes.Size = new Size(afValueCell.ButtonSize.Height, afValueCell.ButtonSize.Height);
                    int nWidth = ClientSize.Width - btnTypes.Size.Width;

                    if (btnDialog.IsVisible == true)
                    {
                        btnDialog.Size = new Size(afValueCell.ButtonSize.Height, afValueCell.ButtonSize.Height);
                        nWidth -= btnDialog.Width;
                    }

                    // The button left edge is clamped to 0, but the value cell width is not
                    // clamped, so a client narrower than the buttons gives it a negative width.
                    int btnLeft = Math.Max(0, nWidth);

                    afValueCell.Width = nWidth;

                    // Buttons are vertically centred on the value cell's rectangle; only the Y of
                    // this point is used.
                    Point pt = DrawingHelper.GetCenterLocation(new Rectangle(afValueCell.Location, afValueCell.Size), btnTypes.Size);

                    if (btnDialog.IsVisible == true)
                    {
                        btnDialog.Location = new Point(btnLeft, pt.Y);
                        btnLeft += btnDialog.Width;
                    }

                    btnTypes.Location = new Point(btnLeft, pt.Y);
                } 
                else if (btnDialog.IsVisible == false)
                {
                    afValueCell.Width = ClientSize.Width;
                }
                else
                {
                    btnDialog.Size = new Size(afValueCell.ButtonSize.Height, afValueCell.ButtonSize.Height);
                    int nWidth = ClientSize.Width - btnDialog.Size.Width;
                    int btnLeft = Math.Max(0, nWidth);
                    afValueCell.Width = nWidth;
                    Point pt = DrawingHelper.GetCenterLocation(new Rectangle(afValueCell.Location, afValueCell.Size), btnDialog.Size);
                    btnDialog.Location = new Point(btnLeft, pt.Y);
                }
            }
            catch (System.Exception) { }
        }

        #region ParentHandlesPassingCharacters
        /// <summary>
        /// Gets/sets a flag indicating that the parent handles pressing characters.
        /// </summary>
        internal bool ParentHandlesPassingCharacters
        {
            get { return mParentHandlesPassingCharacters; }
            set
            {
                mParentHandlesPassingCharacters = value;
                afValueCell.ParentHandlesPassingCharacters = value;
            }
        }
        #endregion

        /// <summary>
        /// Handle the key press state change, simple return press and a character.
        /// </summary>
        /// <param name="e">An attribute indicating the Return was pressed</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // A typed character replaces the whole text unless the text is read-only or the parent
            // passes characters itself.
            if ((this.TextReadOnly == false) && (ParentHandlesPassingCharacters == false))
            {
                //...Set the text of the edit box
                this.Text = e.KeyChar.ToString();
                //...Select the cursor at the end of the test
                this.SelectionStart = 1;
                //...Set the editing flag
                SetEditing(true);
                OnTextChanged(EventArgs.Empty);
            }
        }

        #region Tab and Shift.
        /// <summary>
        /// Records the state of the tab key
        /// </summary>
        protected bool TabPressed
        {
            get { return mTabPressed; }
            set { mTabPressed = value; }
        }

        /// <summary>
        /// Records the state of the shift key
        /// </summary>
        protected bool ShiftPressed
        {
            get { return mShiftPressed; }
            set { mShiftPressed = value; }
        }

        /// <summary>
        /// Preprocess the ContainerControl for all keys.  ANY key. Strange behavior if not explicitly allowing a key.
        /// Record the activation of the tab key.
        /// </summary>
        /// <param name="keyData">The key data pressed</param>
        /// <returns>Indication that the key was processed.</returns>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab and Shift are recorded from every dialog key so ContinueValidation can tell
            // which child validation came from; the flags are cleared again on focus changes.
            TabPressed = ((keyData & Keys.Tab) == Keys.Tab) ? true : false;	// Set the tab key state.
            ShiftPressed = ((keyData & Keys.Shift) == Keys.Shift) ? true : false;	// Set the shift key state.
            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region Octet processing, specific arrow keys and return are being trapped, backspace and escape work.
        /// <summary>
        /// Preprocess the ContainerControl for specific keys.  ANY key. Strange behavior if not explicitly allowing a key.
        /// Convert the key down to an octet.
        /// </summary>
        /// <param name="e">An attribute indicating the current</param>
        /// <returns>Indication if the message should be handled</returns>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // The dropdown hotkey (Ctrl+T by default) is consumed here so it never reaches the
            // child text box.
            if (keyData == kDisplayDropdownKey)
            {
                DisplayDropDown();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region OnVisibleChanged, WndProc
        protected override void OnVisibleChanged(EventArgs e)
        {
            // prevents the context menu showing if self control is not visible
            base.OnVisibleChanged(e);
            // On becoming visible the type button visibility is reapplied from the stored flag and
            // layout is re-requested; on hiding, an open dropdown is closed so it does not float
            // without its control.
            if (Visible)
            {
                //...reset the visibility of the two buttons
                btnTypes.IsVisible = mbTypeButtonVisible;
                UpdateTheSizeAndPositions = true;
            }
            else
            {
                if ((mContextMenuDropDown != null) && (mContextMenuDropDown.Visible))
                {
                    mContextMenuDropDown.Hide();
                }
            }
        }
        /// <summary>
        /// Handle Internal window processing, used to resize the internal controls.
        /// </summary>
        /// <param name="m">A Windows message</param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                // A pending layout request is run before painting so the first paint already shows
                // the buttons in place.
                if ((m.Msg == (int)Win32.WinMessages.WM_PAINT) && (UpdateTheSizeAndPositions == true)) HandlePostProcessEvent();
            }
            catch (System.Exception) { }
            base.WndProc(ref m);
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateTheSizeAndPositions = true;
        }

        private void afValueCell_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            this.OnDialogButtonClick(e);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            try
            {
                // Height is raised to the tallest visible child and width to at least the type
                // button, so a host cannot size the cell smaller than its contents.
                for (int index = 0; index < Controls.Count; index++)
                {
                    Control control = Controls[index];
                    if ((control != null) && (control.Visible))
                    {
                        //...we will adjust our heigth to the initialized height of the control.
                        height = Math.Max(control.Height, height);
                    }
                }
                width = Math.Max(width, btnTypes.Width);
            }
            catch { }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override bool IssueCommit()
        {
            // Returns success without raising Commit while initializing, so setting a value
            // programmatically never commits.
            if (Initializing == true) return true;	// do not do anything if initializing

            // The commit carries the text shown, with no value object, and the cell being edited.
            CommitEventArgs evt = new CommitEventArgs(Text, null, Cell);
            base.OnCommit(evt);
            return evt.CommitSuccessful;
        }

        protected virtual void control_Commit(object sender, CommitEventArgs e)
        {
            //...Don't actually commit until the control validates.
            e.CommitSuccessful = IssueCommit();
        }

        protected virtual void control_CancelEdit(object sender, System.EventArgs e)
        {
            this.OnCancelEdit(e);
        }

        protected override void OnCancelEdit(EventArgs e)
        {
            base.OnCancelEdit(e);
            //...Clear the editing flag.
            SetEditing(false);
        }

        #region Validated, Validating
        /// <summary>
        /// Evaluate if the validation process should continue
        /// </summary>
        protected bool ContinueValidation()
        {
            bool bContinueValidation = true;
            //...Only the first control involved in the tab focus will pass validation.
            //...When leaving self control with shift or tab then control_Validated will be called.
            //...The control_Validated at that point will be at the first control.
            if ((TabPressed == true) && (ContainsFocus == false))
            {
                //...shift implies the AFValueCell has focus.
                bContinueValidation = ((afValueCell.Visible == false)
                                    || ((btnTypes.ContainsFocus == true) && (ShiftPressed == false))) ? true : false;
                //...tab not shift implies the btnTypes has focus.
                if (bContinueValidation == false)
                    bContinueValidation = ((btnTypes.IsVisible == false)
                                        || ((afValueCell.ContainsFocus == true) && (ShiftPressed == true))) ? true : false;
            }
            return bContinueValidation;
        }

        protected bool IgnoreValidating
        {
            get { return mIgnoreValidating; }
            set { mIgnoreValidating = value; }
        }

        private void control_Validated(object sender, EventArgs e)
        {
            if (IgnoreValidating == true)
                return;

            //...need the control
            Control control = sender as Control;
            if ((control == null) || (control.Visible == false))
                return;
            //...The genesis of the validation will be through the first control.
            if (ContinueValidation() == true)
                base.OnValidated(e);
        }

        protected virtual void control_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //...for direct formatting
            if (IgnoreValidating == true)
                return;

            //...need the control
            Control control = sender as Control;
            if ((control == null) || (control.Visible == false)) return;
            //...The genesis of the validation will be through the first control.
            if ((ContinueValidation() == true) && (Editing == true))
                base.OnValidating(e);
            if (e.Cancel == true)
                ClearTabState();
        }
        #endregion

        protected override void afBaseControl_control_TextChanged(object sender, EventArgs e)
        {
            if (Initializing == true) return;

            this.OnTextChanged(e);
        }


        #region Overridden Validated, Validating, and Committed events
        /// <summary>
        /// The base validation and commit handlers are silenced; they are instead raised once from
        /// the child handlers above.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            //...Do nothing.  Do not let the base handler process anything.
        }
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            //...Do nothing.  Do not let the base handler process anything.
        }
        protected override void OnCommit(CommitEventArgs e)
        {
            //...Do nothing.  Do not let the base handler process anything at this point.
        }
        #endregion
        #region Supporting Dropdown Changes to the AFValueCell time
        /// <summary>
        /// Make all the selections in the dropdown menu to the AFType value
        /// </summary>
        /// <returns>An indication that the dropdown was found.</returns>
        protected virtual bool SelectMenuItem()
        {
            return mContextMenuDropDown.SelectMenuItem(AFType);
        }

        /// <summary>
        /// The member just selected from the context menu
        /// </summary>
        protected virtual object MenuSelectedObject
        {
            get { return mMenuSelectedObject; }
            set
            {
                // Setting the selected object, even to null, marks that a menu choice was made;
                // contextMenuDropDown_Closed uses this to start editing.
                mbValueMenuSelectedObject = true;
                mMenuSelectedObject = value;
            }
        }

        protected virtual void DisplayDropDown()
        {
            // The dropdown only opens while focus is within this control; the selection flag is
            // cleared first so closing without a choice does not start editing.
            if (!this.ContainsFocus)
                return;
            mbValueMenuSelectedObject = false;
            // The menu is placed just under the type button's left edge, overlapping it by one
            // pixel.
            Point pt = new Point(btnTypes.Location.X, btnTypes.Bounds.Bottom - 1);
            pt = PointToScreen(pt);
            mContextMenuDropDown.CausesValidation = false;
            mContextMenuDropDown.Show(pt);
            SelectMenuItem();
        }

        /// <summary>
        /// The dropdown has closed.  Determines if editing should be taking place.
        /// </summary>
        protected virtual void contextMenuDropDown_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            if (mbValueMenuSelectedObject == true)
            {
                mbValueMenuSelectedObject = false;
                SetEditing(true);
            }
        }

        protected virtual void contextMenuDropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items with a null tag are ignored, but the selection flag is still set by the
            // assignment above.
            MenuSelectedObject = e.ClickedItem.Tag;
            if (MenuSelectedObject == null) return;

            bool prevState = IgnoreValidating;
            try
            {
                // Validation is suppressed while focus moves back to the value cell, then the
                // previous state is restored even if a handler throws.
                IgnoreValidating = true;

                // Anything not an AFType or a System.Type is reported as the missing type; only an
                // AFType selection changes this cell's AFType.
                System.Type evtType = AFType.MissingType;
                AFType newAFType = MenuSelectedObject as AFType;
                if (newAFType != null)
                {
                    AFType = newAFType;
                    evtType = newAFType.VarType;
                }
                else if (MenuSelectedObject is System.Type)
                {
                    evtType = (System.Type)MenuSelectedObject;
                }
                OnTypeSelected(new TypeSelectedArgs(evtType));
                afValueCell.Focus();
                afValueCell.SetEditing(true);
            }
            catch (Exception)
            {
            }
            finally
            {
                IgnoreValidating = prevState;
            }
        }

        /// <summary>
        /// The tooltip should be taken from the type
        /// </summary>
        /// <returns>The type associated with the current object.</returns>
        protected string GetTypeToolTip()
        {
            // Falls back to the unknown-type text when no type is set; the button's accessible
            // description is updated as a side effect each call.
            string strToolTip = OSIsoft.AF.UI.Properties.Resources.TT_Unknown;
            // display the type of the member, not self, this is a fix for the editing of a property, only display the property changes not parent tags
            if ((AFType != null) && (AFType.IsMissingType == false))
                strToolTip = AFType.ToString();
            btnTypes.AccessibleDescription = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_AccessibleDescription, strToolTip);
            return strToolTip;
        }

        /// <summary>
        /// The AFType object for self control
        /// </summary>
        internal AFType AFType
        {
            get { return mAFType; }
            set
            {
                mAFType = value;
                toolTip.SetToolTip(btnTypes, GetTypeToolTip());
            }
        }

        #endregion

        #region Expose AFType Values
        /// <summary>
        /// Gets/sets the type selected for the cell.
        /// </summary>
        [Browsable(false), Bindable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type SelectedType
        {
            get { return AFType.VarType; }
            set
            {
                AFType aftype = new AFType(value);
                AFType = aftype;
            }
        }
        #endregion

        #region Expose the Base Text Editor Functions

        #region AcceptsReturn
        /// <summary>
        /// Gets/sets a flag indicating if the Return key should be passed to the control to begin
        /// a new line of text in the control or activates the default button for the form.
        /// </summary>
        [DefaultValue(false)]
        [Bindable(false), Browsable(true), Category("AF"),
         Description("a new line of text in the control or activates the default button for the form.")]
        public virtual bool AcceptsReturn
        {
            get { return afValueCell.AcceptsReturn; }
            set { afValueCell.AcceptsReturn = value; }
        }
        #endregion

        #region Text
        /// <summary>
        /// Override of the text, the textbox holds the actual text in editing, the label holds the text out of editing
        /// </summary>
        public virtual string Text
        {
            get { return afValueCell.EditedObjectString; }
            set
            {
                if (DoNotAllowChanges == true) return;
                afValueCell.EditedObjectString = value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Show the toolTip for the control
        /// </summary>
        protected void ShowToolTip()
        {
            if (btnTypes.IsVisible)
            {
                //...The ShowToolTip does not work for more than one control on a user control resetting AutoPopDelay fixes self issue.
                int ntooltipAutoPop = toolTip.AutoPopDelay;
                try
                {
                    string strToolTip = GetTypeToolTip();
                    // there is no position passed, and as it is "too close" to TabStop control the tooltip would cover the control.
                    // For instance if the control is visible and has focus the default tooltip location for AFValueCell  would be invisible.
                    Point pt = new Point(btnTypes.Left, btnTypes.Bottom - 1);
                    if (!string.IsNullOrEmpty(strToolTip))
                        toolTip.Show(strToolTip, this, pt.X, pt.Y, 500);
                }
                catch (System.Exception) { }
                finally { toolTip.AutoPopDelay = ntooltipAutoPop; }
            }
        }

        /// <summary>
        /// Clears the state of the alt tab states
        /// </summary>
        protected void ClearTabState()
        {
            TabPressed = false;
            ShiftPressed = false;
        }

        private void control_LostFocus(object sender, EventArgs e)
        {
            // Buttons go back to causing validation only when focus has left the whole control;
            // control_GotFocus turns this off so moving between children does not validate.
            if (ContainsFocus == false)
            {
                btnTypes.CausesValidation = true;
                btnDialog.CausesValidation = true;
                OnLostFocus(e);
            }

            ClearTabState();
        }

        private void control_GotFocus(object sender, EventArgs e)
        {
            ShowTheToolTip = true;
            btnTypes.CausesValidation = false;
            btnDialog.CausesValidation = false;
            ClearTabState();
        }

        public new bool Focus()
        {
            // Focusing this control again would take the focus out of the value cell being edited,
            // which validates (commits) the cell and ends the edit.
            if (afValueCell != null && afValueCell.Visible && afValueCell.ContainsFocus)
                return true;

            bool ret = base.Focus();

            if (afValueCell != null && afValueCell.Visible)
            {
                // Focus counts as taken if either this control or the inner value cell accepted
                // it.
                return afValueCell.Focus() || ret;
            }

            return ret;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            ShowTheToolTip = true;
            ClearTabState();
            if (afValueCell != null && afValueCell.Visible)
            {
                afValueCell.Focus();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            ClearTabState();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Handle setting the font of the window
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // set the base
                base.Font = value;
                // set the controls
                for (int index = 0; index < Controls.Count; index++)
                {
                    Control control = Controls[index];
                    // Both branches assign the same font to every child.
                    if (control is IGridControl)
                        control.Font = value;
                    else
                        control.Font = value;
                }
            }
        }

        /// <summary>
        /// Select the text in the control
        /// </summary>
        public override void SelectAllText()
        {
            base.SelectAllText();
            afValueCell.SelectAllText();
        }

        /// <summary>
        /// Set the keyboard focus into the control if the control is visible.
        /// </summary>
        public override void SetFocus()
        {
            if (IsHandleCreated && Visible)
                this.Focus();
        }

        #region Implement basic TextEditor methods as public properties
        /// <summary>
        /// The UseAFTime indicates if it is desirable to display times relative to the time stamp supplied.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool UseAFTime
        {
            get { return base.UseAFTime; }
            set
            {
                base.UseAFTime = value;
                afValueCell.UseAFTime = value;
            }
        }

        /// <summary>
        /// Gets a flag indicating the user is editing the cell.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool Editing
        {
            get { return afValueCell.Editing; }
        }
        #endregion

        /// <summary>
        /// Initialization of the cell used to determine the string for the control, and other initialization.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFGridViewCell Cell
        {
            get { return base.Cell; }
            set
            {
                base.Cell = value;
                // set the cell of the editor
                for (int index = 0; index < Controls.Count; index++)
                {
                    IGridControl control = Controls[index] as IGridControl;
                    if (control != null)
                        control.Cell = value;
                }
            }
        }

        /// <summary>
        /// Move the caret to the current selection start location
        /// </summary>
        internal void ScrollToCaret()
        {
            afValueCell.ScrollToCaret();
        }

        /// <summary>
        /// Gets/sets the text editor selection start
        /// </summary>
        internal int SelectionStart
        {
            get { return afValueCell.SelectionStart; }
            set { afValueCell.SelectionStart = value; }
        }

        /// <summary>
        /// Gets/sets the text editor selection length
        /// </summary>
        internal int SelectionLength
        {
            get { return afValueCell.SelectionLength; }
            set { afValueCell.SelectionLength = value; }
        }

        /// <summary>
        /// Move the scroll to the beginning.
        /// </summary>
        internal void ResetScroll()
        {
            afValueCell.ResetScroll();
        }

        /// <summary>
        /// Select the entire cell.
        /// </summary>
        internal void SelectAll()
        {
            afValueCell.SelectAll();
        }

        #region Text Editor Alignment
        /// <summary>
        /// Gets/Sets the control justification for the text.
        /// </summary>
        internal HorizontalAlignment TextAlign
        {
            get { return afValueCell.TextAlign; }
            set { afValueCell.TextAlign = value; }
        }
        #endregion

        /// <summary>
        /// Determines if the control is readonly
        /// </summary>
        [DefaultValue(false)]
        [Bindable(true), Browsable(true), Category("AF"),
         Description("Gets or sets the read-only flag.")]
        public override bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                // as there is no way to force a controls background to show as readonly and make it as readonly
                // we disable the combo box so that it cannot be used
                btnTypes.Enabled = !value;
                // Read-only also disables the type button, and the value cell may stay read-only
                // even when this flag is false, depending on the edited object.
                afValueCell.ReadOnly = ValueCellReadOnly(afValueCell.ActualEditedObject, value);
            }
        }

        /// <summary>
        /// Is object convertible to a string type (e.g. a user defined type that implements the TypeConverter Interface) or a System.Boolean?
        /// </summary>
        public bool IsStringConvertibleType
        {
            get { return mIsStringConvertibleType; }
        }

        /// <summary>
        /// Static wrapper around the conversion calls to simplify the checks.
        /// </summary>
        /// <param name="inObj">The object under consideration</param>
        /// <returns>true or false indicating if the conversion is possible</returns>
        internal static bool StringConvertibleType(object inObj)
        {
            string convertedString;
            return StringConvertibleType(inObj, out convertedString);
        }

        /// <summary>
        /// Static wrapper around the conversion calls to determine type and return the converted string if possible.
        /// </summary>
        /// <param name="inObj">The object under consideration.</param>
        /// <param name="convertedString">The resulting converted type.</param>
        /// <returns>true or false indicating if the conversion is possible</returns>
        internal static bool StringConvertibleType(object inObj, out string convertedString)
        {
            convertedString = string.Empty;	// default to an empty string
            bool bFoundType = false;
            if (inObj != null)
            {
                // Is the object a bool? Most of these are DigitalStates which implement the ITypeConvertible interface,
                // but some are still based on bool types and do not support conversions.
                if (inObj is bool)
                {
                    convertedString = ((bool)inObj == true) ? OSIsoft.AF.UI.Properties.Resources.CRI_True : OSIsoft.AF.UI.Properties.Resources.CRI_False;
                    return true;
                }

                TypeConverter converter = null;
                bFoundType = StringConvertibleType(inObj.GetType(), out converter);
                if ((bFoundType == true) && (converter != null))
                    convertedString = converter.ConvertToString(inObj);
            }
            return bFoundType;
        }

        /// <summary>
        /// Static wrapper around the conversion calls to determine type.
        /// </summary>
        /// <param name="type">The system type under consideration</param>
        /// <returns>true or false indicating if the conversion is possible</returns>
        internal static bool StringConvertibleType(System.Type type)
        {
            TypeConverter converter = null;
            return StringConvertibleType(type, out converter);
        }

        /// <summary>
        /// Static wrapper around the conversion calls to determine type and return the converter.
        /// </summary>
        /// <param name="type">The system type under consideration.</param>
        /// <param name="converter">The type converter</param>
        /// <returns>true or false indicating if the conversion is possible</returns>
        internal static bool StringConvertibleType(System.Type type, out TypeConverter converter)
        {
            converter = null;
            bool bFoundType = false;

            if (type != null)
            {
                //...Updates the base type in case the type refers to an array
                if (type.IsArray && type.HasElementType)
                    type = type.GetElementType();	// calling this will reset the selected type also keeping the IsArray flag set to true
                converter = TypeDescriptor.GetConverter(type);
                //...Is the type convertable to/from string? yes.
                if ((converter != null) && (converter.CanConvertFrom(typeof(string))) && (converter.CanConvertTo(typeof(string))))
                    bFoundType = true;
                else
                    //...This ensures that the converter will be null if it does not meet the requirements.
                    converter = null;
            }
            return bFoundType;
        }

        /// <summary>
        /// Static wrapper for getting a string from a value.
        /// </summary>
        internal static string GetString(object value)
        {
            return GetString(value, false);
        }

        /// <summary>
        /// Static wrapper for getting a string from a value that will optionally force conversion of a DateTime to local time.
        /// </summary>
        internal static string GetString(object value, bool convertToLocal)
        {
            // Null gives an empty string; DateTime is formatted first, then a non-empty converter
            // string, then the PI object string, then an exception message, then the
            // current-culture conversion.
            if (value == null)
            {
                return string.Empty;
            }

            string convertedString = string.Empty;

            // Handle time, must take into account timespan
            if (value is DateTime)
            {
                return AFHelper.GetTimeStringWithMilliseconds((DateTime)value, convertToLocal);
            }
            //...Is convertible value and has one.
            else if (StringConvertibleType(value, out convertedString)
                 && string.IsNullOrEmpty(convertedString) == false)
            {
                return convertedString;
            }
            //...Returns the PI Object string
            else if (AFHelper.GetPIObjectString(value, true, out convertedString) && convertedString != null)
            {
                return convertedString;
            }
            //...Exception Info
            else if (value is Exception)
            {
                return ((Exception)value).Message;
            }
            return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Static call to create a conversion object from a string
        /// </summary>
        /// <param name="conversionString">The string to be converted</param>
        /// <param name="type">The original place where the converted string came from</param>
        /// <returns>A convertible object</returns>
        internal static object GetConvertibleObject(string conversionString, System.Type type)
        {
            // Null input, a null or unconvertible type, and a failed conversion all return null.
            if (conversionString == null)
                return null;

            try
            {
                //...Determine if the type passed is a convertible.
                if (type != null)
                {
                    TypeConverter converter = null;
                    if (StringConvertibleType(type, out converter) == true && converter != null)
                    {
                        return converter.ConvertFrom(conversionString);
                    }
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Determines if the specified cell is readonly based on the type as well
        /// </summary>
        /// <param name="inObj">The value cell object being evaluated</param>
        /// <param name="readOnly">The state of the readonly flag</param>
        /// <returns>The resultant readonly state</returns>
        protected bool ValueCellReadOnly(object inObj, bool readOnly)
        {
            // If the type is System.Exception but then the vallue cell is not readonly.
            if (inObj is System.Type && (System.Type)inObj == typeof(System.Exception))
            {
                return false;
            }
            else if (inObj is System.Exception)
            {
                return false;
            }
            // enumeration decision
            // if we have nothing to select the field should be readonly
            else if (inObj is AFEnumerationValue && ((AFEnumerationValue)inObj).EnumerationSet == null)
            {
                return true;
            }

            // Default readonly
            // for type time set the readonly based on the compatible value.
            bool bReadOnly = readOnly;
            //...Editing is only allowed on objects that can be passed value change notifications.
            if (inObj != null)
            {
                // An unsupported type is read-only unless it turns out to be string convertible;
                // this check caches that result in mIsStringConvertibleType, which callers reset
                // to false first.
                if ((IsStringConvertibleType == false) && (IsSupportedType(inObj) == false))
                {
                    bReadOnly = true;
                    mIsStringConvertibleType = StringConvertibleType(inObj);
                    if (mIsStringConvertibleType == true)
                        bReadOnly = readOnly;
                }
            }
            return bReadOnly;
        }

        #region ValueEditor
        /// <summary>
        /// Gets/sets the flag indicating that a value editor is available for the control.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasValueEditor
        {
            get { return mHasValueEditor; }
            set
            {
                mHasValueEditor = value;
                afValueCell.HasValueEditor = value;
            }
        }

        /// <summary>
        /// Gets/sets the object tag supported for the value editor.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object ValueEditorTag
        {
            get { return mValueEditorTag; }
            set { mValueEditorTag = value; }
        }

        #endregion

        #region AFValueCell Interface
        /// <summary>
        /// Initialize attributes when a new cell is set for editing
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool TestForDuplicateInitializeObject
        {
            get { return mTestForDuplicateInitializeObject; }
            set { mTestForDuplicateInitializeObject = value; }
        }

        /// <summary>
        /// Clears the base state and sets the type using the contents of the cell
        /// </summary>
        /// <param name="inObj">The object to display</param>
        public override void InitializeObject(object inObj)
        {
            if (DoNotAllowChanges == true) return;

            try
            {
                mIsStringConvertibleType = false;
                // The initializing state is saved so commits and text events are suppressed, and
                // the finally restores it, including on the duplicate early return.
                SaveInitializingState(true);
                //...Determine the readonly state.
                bool readOnly = ValueCellReadOnly(inObj, ReadOnly);

                if (TestForDuplicateInitializeObject == true)
                    if (object.Equals(mEditedObject, inObj)) // prevent double initialization
                        return;

                mEditedObject = inObj;
                afValueCell.InitializeObject(inObj);
                //...Default the type by initializing it with the value object.
                System.Type inType = inObj as System.Type;
                AFType inAF = null;
                if (inType == null)
                {
                    inAF = inObj as AFType;
                    if (inAF != null)
                        inType = inAF.BaseType;
                }
                // The type to keep is the given type, an AFType's base type, or the object's
                // runtime type; it is used below as the underlying array type.
                System.Type oldType = (inType != null) ? inType : (inObj != null) ? inObj.GetType() : null;

                if (inType != null)
                    AFType = new AFType(inType);
                else
                    AFType = new AFType(inObj);
                afValueCell.ReadOnly = readOnly;
                afValueCell.DisplayDigits = DisplayDigits;
                //...Supporting conversion of strings bases types into state sets.
                if (IsStringConvertibleType == true)
                {
                    //...Have to have the type passed to apply the conversions.
                    if ((inObj is System.Type) || (inObj is AFType))
                        UnderlyingArrayType = oldType;
                }
                UpdateTheSizeAndPositions = true;
                Uninitialized = false;
            }
            finally
            {
                // restore the initializing to when we were called
                RestoreInitializingState();
            }
        }

        protected bool IsSupportedType()
        {
            return IsSupportedType(afValueCell.ActualEditedObject);
        }
        protected bool IsSupportedType(object inObj)
        {
            System.Type inType = inObj as System.Type;
            AFType inAF = null;
            if (inType == null)
            {
                inAF = inObj as AFType;
                if (inAF != null)
                    inType = inAF.BaseType;
                if (inObj == null)
                    inType = UnderlyingArrayType;
            }
            System.Type oldType = (inType != null) ? inType : (inObj != null) ? inObj.GetType() : null;
            return ((oldType != null) && (AFType.IsSupportedDisplayType(oldType) == true)) ? true : false;
        }

        public override void SetEditing(bool bEditing)
        {
            afValueCell.SetEditing(bEditing);
        }

        /// <summary>
        /// Gets/sets the flag indicating if the AFTextValue is to be converted into a value object
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ConvertEditedObject
        {
            get { return mConvertEditedObject; }
            set { mConvertEditedObject = value; }
        }

        /// <summary>
        /// Accesses the object for the display.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditedObject
        {
            get
            {
                object returnObject = afValueCell.EditedObject;
                // Text from the editor is converted to the underlying type, by TryChangeType when
                // ConvertEditedObject is set, otherwise by the type converter; a failed
                // conversion of either kind keeps the string.
                if (returnObject is string
                 && UnderlyingArrayType != typeof(string))
                {
                    if (ConvertEditedObject == true)
                    {
                        try
                        {
                            returnObject = AFPropertyPage.TryChangeType(returnObject, UnderlyingArrayType, UseTodayForDefaultTime);
                        }
                        catch { }
                    }
                    else if (IsStringConvertibleType == true)
                    {
                        TypeConverter converter = TypeDescriptor.GetConverter(UnderlyingArrayType);
                        if ((converter != null) && (converter.CanConvertFrom(typeof(string))))
                        {
                            try
                            {
                                returnObject = converter.ConvertFromString(returnObject as string);
                            }
                            catch { }
                        }
                    }
                }
                return returnObject;
            }
            set
            {
                if (DoNotAllowChanges == true) return;

                // The convertible flag is reset before ValueCellReadOnly so it reflects only the
                // new value.
                mIsStringConvertibleType = false;	// will be set if appropriate, but default to false
                //...Determine the readonly state.
                bool readOnly = ValueCellReadOnly(value, ReadOnly);
                afValueCell.EditedObject = value;
                afValueCell.ReadOnly = readOnly;
                mEditedObject = value;
            }
        }

        /// <summary>
        /// Accesses the string for the value being displayed
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string EditedObjectString
        {
            get { return afValueCell.EditedObjectString; }
            set
            {
                if (DoNotAllowChanges == true) return;
                afValueCell.EditedObjectString = value;
            }
        }

        /// <summary>
        /// Gets/sets the selection of the data for transfer after editing.  Passes the selction through to the value cell.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFSelection
        {
            get { return afValueCell.AFSelection; }
            set { afValueCell.AFSelection = value; }
        }

        /// <summary>
        /// Gets/sets the supported type for the value cell.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Type UnderlyingArrayType
        {
            get { return afValueCell.UnderlyingArrayType; }
            set { afValueCell.UnderlyingArrayType = value; }
        }

        /// <summary>
        /// Gets/sets the flag indicating that the cell is to act like a grid cell
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool GridViewBase
        {
            get { return afValueCell.GridViewBase; }
            set { afValueCell.GridViewBase = value; }
        }

        /// <summary>
        /// Indicates if the cancel key should be ignored
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IgnoreCancelKey
        {
            get { return afValueCell.IgnoreCancelKey; }
            set { afValueCell.IgnoreCancelKey = value; }
        }

        /// <summary>
        /// Control state flag indicating if the control should issue a commit on return key press.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CommitOnEnterKey
        {
            get { return afValueCell.CommitOnEnterKey; }
            set { afValueCell.CommitOnEnterKey = value; }
        }

        /// <summary>
        /// Control state flag indicating if the return key press should commit only while editing.
        /// </summary>
        [Bindable(false), Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool CommitOnEnterKeyOnlyOnEditing
        {
            get { return afValueCell.CommitOnEnterKeyOnlyOnEditing; }
            set { afValueCell.CommitOnEnterKeyOnlyOnEditing = value; }
        }

        #endregion

        /// <summary>
        /// Armign the context menu events
        /// </summary>
        /// <param name="strip">the menu object</param>
        /// <param name="bArmEvents">true the arming should occur</param>
        /// <param name="bClearItems">true the items are cleared when disarming</param>
        public void EventArming(ContextMenuStrip strip, bool bArmEvents, bool bClearItems)
        {
            if (strip != null)
            {
                // Nested dropdowns are handled first, recursively, so every menu level gets the
                // same click and close handlers.
                for (int index = 0; index < strip.Items.Count; index++)
                {
                    ToolStripMenuItem item = strip.Items[index] as ToolStripMenuItem;
                    if (item != null)
                        EventArming(item.DropDown as ContextMenuStrip, bArmEvents, bClearItems);
                }

                if (bArmEvents == true)
                {
                    strip.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuDropDown_ItemClicked);
                    strip.Closed += new ToolStripDropDownClosedEventHandler(contextMenuDropDown_Closed);
                }
                else
                {
                    strip.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenuDropDown_ItemClicked);
                    strip.Closed -= new ToolStripDropDownClosedEventHandler(contextMenuDropDown_Closed);
                    // Items are cleared only when disarming and asked to.
                    if (bClearItems == true) strip.Items.Clear();
                }
            }
        }

        #region btnTypes.Click
        private void btnTypes_Click(object sender, System.EventArgs e)
        {
            DisplayDropDown();
        }
        #endregion
    }
}
