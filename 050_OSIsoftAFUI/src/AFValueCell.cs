using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Properties;
using System.Data;

namespace OSIsoft.AF.UI
{
    #region AFValueCell Class
    /// <summary>
    /// A user control for displaying a complex edit control.
    /// </summary>
    internal class AFValueCell : AFBaseEditControl
    {
        #region Fields
        protected AFDatabase mDatabase;
        protected bool mReadOnly;
        private bool mDisplayTextVisualizerCue;
        private string mTextCue;
        protected bool mParentHandlesPassingCharacters;
        private bool mHasValueEditor;
        private bool mReinitializeTheObject;
        private object mTheInitializeObject;
        protected bool mUseTodayForDefaultTime;
        private bool mTextChangesMarkAsDirty = true;
        private Color mTextCueColor = SystemColors.InactiveCaptionText;
        #endregion Fields

        #region Events

        /// <summary>
        /// The delegate used for the UserMouseClick event.
        /// </summary>
        public delegate void UserMouseClickEventHandler(object sender, MouseEventArgs e);

        /// <summary>
        /// Event Handler for user mouse click change event.
        /// </summary>
        [Description("Event Handler for user mouse click change event."), Category("AF")]
        public event UserMouseClickEventHandler UserMouseClick;

        /// <summary>
        /// Called when the [user mouse click] event is fired.
        /// </summary>
        protected virtual void OnUserMouseClick(MouseEventArgs e)
        {
            if (UserMouseClick != null)
            {
                UserMouseClick(this, e);
            }
        }


        /// <summary>
        /// The delegate used for the AFFileUpdated event.
        /// </summary>
        public delegate void AFFileUpdatedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Event Handler for when the AF File is updated by the user.
        /// </summary>
        [Description("Event Handler for when the AF File is updated by the user."), Category("AF")]
        public event AFFileUpdatedEventHandler AFFileUpdated;
        /// <summary>
        /// Called when the [AF File updated] event is fired.
        /// </summary>
        protected virtual void OnAFFileUpdated(EventArgs e)
        {
            if (AFFileUpdated != null)
            {
                AFFileUpdated(this, e);
            }
        }
       

        /// <summary>
        /// The delegate used for the DataTableUpdated event.
        /// </summary>
        public delegate void DataTableUpdatedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Event Handler for when the data table is updated by the user.
        /// </summary>
        [Description("Event Handler for when the data table is updated by the user."), Category("AF")]
        public event DataTableUpdatedEventHandler DataTableUpdated;
        /// <summary>
        /// Called when the [data table updated] event is fired.
        /// </summary>
        protected virtual void OnDataTableUpdated(EventArgs e)
        {
            if (DataTableUpdated != null)
            {
                DataTableUpdated(this, e);
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// The default constructor.
        /// </summary>
        public AFValueCell()
        {
            InitializeComponent();

            // The text box is the default choice until InitializeObject picks a child.
            afTextBoxCtrl.Visible = true;
            afDateTimePicker.Visible = false;

            // delegate the visibility to the auto-generated methods by subscribing to events
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                Control control = Controls[nIndex];
                if (control != null)
                {
                    control.Validating += control_Validating;
                    control.Validated += control_Validated;

                    // TextBox children are skipped here. The remaining children report their text
                    // changes through afBaseControl_control_TextChanged.
                    if (!(control is TextBox))
                    {
                        control.TextChanged += afBaseControl_control_TextChanged;
                    }

                    control.LostFocus += control_LostFocus;
                    control.GotFocus += control_GotFocus;
                    control.MouseDown += control_MouseDown;

                    IGridControl gridControl = control as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.CancelEdit += control_CancelEdit;
                        gridControl.Commit += control_Commit;
                    }
                }
            }


            // add event handling
            afTextButtonCtrl.DialogButtonPressed += control_DialogButtonPressed;
            afTextButtonCtrl.DialogButtonPressing += control_DialogButtonPressing;
            afTextButtonCtrl.DialogButtonClick += afTextButtonCtrl_DialogButtonClick;
            afTextButtonCtrl.PropertiesButtonClick += afTextButtonCtrl_PropertiesButtonClick;

            afDateTimePicker.DialogButtonPressed += control_DialogButtonPressed;
            afDateTimePicker.DialogButtonPressing += control_DialogButtonPressing;

            afComboBoxCtrl.SelectedIndexChanged += afComboBoxCtrl_SelectedIndexChanged;
            afEnumDropDown.SelectedIndexChanged += afEnumDropDown_SelectedIndexChanged;

            afFileCtrl.AFFileUpdated += afFileCtrl_AFFileUpdated;

            afDataTableCtrl.DataTableUpdated += afDataTableCtrl_DataTableUpdated;

            // TFS 2126 - to limit clutter in the tooltip
            afTextButtonCtrl.SetACDescription(AFTextButtonCtrl.ControlIdentity.DialogButton, Resources.AC_ViewProperties);

            // The boolean choices are shown in sorted order.
            afComboBoxCtrl.Sorted = true;
        }

        void control_MouseDown(object sender, MouseEventArgs e)
        {
            OnUserMouseClick(e);
        }

        void afDataTableCtrl_DataTableUpdated(object sender, EventArgs e)
        {
            OnDataTableUpdated(e);
        }

        void afFileCtrl_AFFileUpdated(object sender, EventArgs e)
        {
            OnAFFileUpdated(e);
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Gets or sets the text used as the text cue for the control.
        /// </summary>
        [DefaultValue(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false),
        Description("Gets or sets the text used as the text cue for the control."),
        Category("AF")]
        public bool DisplayTextVisualizerCue
        {
            get
            {
                return mDisplayTextVisualizerCue;
            }
            set
            {
                mDisplayTextVisualizerCue = value;
                afTextBoxCtrl.DisplayTextVisualizerCue = value;
            }
        }


        /// <summary>
        /// Gets or sets the flag to make edits mark as dirty.
        /// </summary>
        [DefaultValue(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false),
        Description("Gets or sets the flag to make edits mark as dirty."),
        Category("AF")]
        public bool TextChangesMarkAsDirty
        {
            get
            {
                return mTextChangesMarkAsDirty;
            }
            set
            {
                mTextChangesMarkAsDirty = value;
            }
        }


        /// <summary>
        /// Gets or sets the text used as the text cue for the control.
        /// </summary>
        [DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false),
        Localizable(true),
        Description("Gets or sets the text used as the text cue for the control."),
        Category("AF")]
        public string TextCue
        {
            get
            {
                return mTextCue;
            }
            set
            {
                mTextCue = value;
                afTextBoxCtrl.TextCue = value;
                afComboBoxCtrl.TextCue = value;
                afEnumDropDown.TextCue = value;
                afTextButtonCtrl.TextCue = value;
            }
        }

        /// <summary>
        /// Gets or sets the text color of the text cue.
        /// </summary>
        [DefaultValue(typeof(Color), "InactiveCaptionText"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false),
        Description("Gets or sets the text color of the text cue."),
        Category("AF")]
        public Color TextCueColor
        {
            get
            {
                return mTextCueColor;
            }
            set
            {
                mTextCueColor = value;
                afTextBoxCtrl.TextCueColor = value;
                afComboBoxCtrl.TextCueColor = value;
                afEnumDropDown.TextCueColor = value;
                afTextButtonCtrl.TextCueColor = value;
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These unsubscribes mirror the constructor loop, so every handler added there is
                // removed.
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    Control control = Controls[nIndex];
                    if (control != null)
                    {
                        control.Validating -= control_Validating;
                        control.Validated -= control_Validated;

                        if (!(control is TextBox))
                        {
                            control.TextChanged -= afBaseControl_control_TextChanged;
                        }

                        control.LostFocus -= control_LostFocus;
                        control.GotFocus -= control_GotFocus;
                        control.MouseDown -= control_MouseDown;

                        IGridControl gridControl = control as IGridControl;
                        if (gridControl != null)
                        {
                            gridControl.CancelEdit -= control_CancelEdit;
                            gridControl.Commit -= control_Commit;
                        }
                    }
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion Component Designer generated code

        /// <summary>
        /// Shows the properties.
        /// </summary>
        /// <remarks>This method displays the Attribute or Element properies.</remarks>
        protected void ShowProperties()
        {
            // Only attributes and elements have a properties page here. Other objects do nothing.
            if (EditedObject is AFAttribute || EditedObject is AFElement)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    if (EditedObject is AFAttribute)
                    {
                        AFAttribute attribute = EditedObject as AFAttribute;
                        // An attribute opens its element's page with the attribute selected.
                        AFOperations.ShowPropertiesWithSelection(this, attribute.Element, null, null, null, attribute, ReadOnly);
                    }
                    else
                    {
                        AFOperations.ShowProperties(this, EditedObject, null, null, null, ReadOnly, AFIdentity.None);
                    }

                    // The button control's own object is assigned again so that it redraws with
                    // any change made in the dialog.
                    afTextButtonCtrl.EditedObject = afTextButtonCtrl.EditedObject;
                }
                catch (Exception)
                {
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        private void afTextButtonCtrl_PropertiesButtonClick(object sender, EventArgs e)
        {
            ShowProperties();
        }

        private void control_DialogButtonPressing(object sender, CancelEventArgs e)
        {
            OnDialogButtonPressing(e);
        }

        private void control_DialogButtonPressed(object sender, EventArgs e)
        {
            OnDialogButtonPressed(e);
        }

        private void afComboBoxCtrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means no selection, so the edited object becomes null.
            if (afComboBoxCtrl.SelectedIndex >= 0)
            {
                EditedObject = AFSelection;
            }
            else
            {
                EditedObject = null;
            }

            // TextChanged is raised after the edited object changes, so listeners read the new
            // selection.
            OnTextChanged(e);
        }

        private void afEnumDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (afEnumDropDown.SelectedIndex >= 0)
            {
                EditedObject = AFSelection;
            }
            else
            {
                EditedObject = null;
            }

            OnTextChanged(e);
        }

        /// <summary>
        /// A LostFocus event from a child is forwarded only when focus has left the whole cell.
        /// Moving focus between its own children does not count as losing focus.
        /// </summary>
        private void control_LostFocus(object sender, EventArgs e)
        {
            if (!this.ContainsFocus)
            {
                OnLostFocus(e);
            }
        }

        private void control_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        internal Size ButtonSize { get { return afTextButtonCtrl.ButtonSize; } }

        /// <summary>
        /// Clears the control.
        /// </summary>
        /// <param name="bInitializeObject">if set to <c>true</c> the object is also initialized.</param>
        /// <param name="bPreserveSettings">if set to <c>true</c> [b preserve settings].</param>
        internal void ClearControl(bool bInitializeObject, bool bPreserveSettings)
        {
            // IsAnArray is captured before clearing. When settings are preserved, it is restored
            // in finally, even if the base clear throws.
            bool bIsAnArray = IsAnArray;
            try
            {
                // The text read-only flag is reset from security only when settings are not being
                // preserved.
                if (!bPreserveSettings)
                {
                    TextReadOnly = IsSecurityReadOnly;
                }
                base.ClearControl(bInitializeObject);
            }
            finally
            {
                if (bPreserveSettings)
                {
                    IsAnArray = bIsAnArray;
                }
            }
        }

        /// <summary>
        /// Clears the control.
        /// </summary>
        /// <param name="bInitializeObject">if set to <c>true</c> [b initialize object].</param>
        internal override void ClearControl(bool bInitializeObject)
        {
            // Security read-only is applied to the text and to every child before the base clear,
            // so a display-only user cannot paste into a cleared cell.
            TextReadOnly = IsSecurityReadOnly;
            ResetReadOnly();
            base.ClearControl(bInitializeObject);
        }

        /// <summary>
        /// The border style of the text value.
        /// <value>The border style of the text value.</value>
        /// </summary>
        internal BorderStyle TextBorderStyle
        {
            get
            {
                return afTextBoxCtrl.BorderStyle;
            }
            set
            {
                afTextBoxCtrl.BorderStyle = value;
                afDateTimePicker.BorderStyle = value;
                afTextButtonCtrl.BorderStyle = value;
                afFileCtrl.BorderStyle = value;
                afDataTableCtrl.BorderStyle = value;
            }
        }

        /// <summary>
        /// Displays the array edit.
        /// </summary>
        protected void ArrayEdit()
        {
            ArrayEdit arrayEditControl = null;
            try
            {
                arrayEditControl = new ArrayEdit();
                // The display digits are passed on only when the user settings ask for them.
                if (UserSettings.UseDisplayDigits)
                {
                    arrayEditControl.DisplayDigits = DisplayDigits;
                }
                arrayEditControl.UnderlyingArrayType = UnderlyingArrayType;
                arrayEditControl.Array = EditedObject;
                arrayEditControl.ReadOnly = mReadOnly;
                arrayEditControl.UseTodayForDefaultTime = UseTodayForDefaultTime;

                // The result is written back only when the dialog returns OK. Cancel leaves the
                // value unchanged.
                if (DialogResult.OK == arrayEditControl.ShowDialog(this))
                {
                    var val = arrayEditControl.GetObjectArray();
                    EditedObject = val;

                    // An accepted array counts as a user edit.
                    SetEditing(true);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The dialog is disposed in every case, including when ShowDialog throws.
                if (arrayEditControl != null)
                {
                    arrayEditControl.Dispose();
                    arrayEditControl = null;
                }
            }
        }

        private void afTextButtonCtrl_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            // Listeners can set Override to take over the button. If they do, the built-in array,
            // attribute or element handling is skipped, as it also is when a value editor is
            // present.
            OnDialogButtonClick(e);

            if (!e.Override && HasValueEditor == false)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;

                    // first check to see if it is an attribute array and
                    // then if it is an attribute...
                    // or we are already using an array of attributes...
                    AFAttribute fAttribute = EditedObject as AFAttribute;
                    AFElement fElement = EditedObject as AFElement;

                    // Arrays are checked first, so an array of attributes opens the array dialog
                    // and not the attribute finder.
                    if (IsArray)
                    {
                        ArrayEdit();
                    }
                    else if (fAttribute != null || UnderlyingArrayType == typeof(AFAttribute))
                    {
                        FindAttribute();
                        // mark the event as handled. This is to prevent the
                        // contorl from overriding this event.
                        e.Override = true;
                    }
                    else if (fElement != null || UnderlyingArrayType == typeof(AFElement))
                    {
                        FindElement();
                        // mark the event as handled. This is to prevent the
                        // contorl from overriding this event.
                        e.Override = true;
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Finds the element.
        /// </summary>
        protected void FindElement()
        {
            if (afTextButtonCtrl != null)
            {
                bool bSelected = false;
                AFElement selectedElement = afTextButtonCtrl.BrowseElement(AFDatabase, true, ref bSelected);
                // The element is replaced only when the user confirmed a selection. The properties
                // button follows whatever object results.
                if (bSelected)
                {
                    EditedObject = selectedElement;
                    SetEditing(true);
                }
                afTextButtonCtrl.ShowPropertiesButton = (EditedObject != null);
            }
        }

        /// <summary>
        /// Finds the attribute.
        /// </summary>
        protected void FindAttribute()
        {
            if (afTextButtonCtrl != null)
            {
                AFAttribute selectedAttr = afTextButtonCtrl.FindAttribute(AFDatabase);
                // A null result means the user cancelled, so the current object is kept.
                if (selectedAttr != null)
                {
                    EditedObject = selectedAttr;
                    SetEditing(true);
                }
                afTextButtonCtrl.ShowPropertiesButton = (EditedObject != null);
            }
        }

        /// <summary>
        /// Raises the CancelEditEvent. Called when the values in an individual
        /// cell should be canceled have been committed.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Empty event args.</param>
        private void control_CancelEdit(object sender, EventArgs e)
        {
            OnCancelEdit(e);
        }

        /// <summary>
        /// The first visible child is returned, in this fixed order. If none is visible, the cell
        /// itself is used.
        /// </summary>
        internal Control ToolTipControl
        {
            get
            {
                if (afTextBoxCtrl.Visible)
                    return afTextBoxCtrl;
                if (afDateTimePicker.Visible)
                    return afDateTimePicker;
                if (afComboBoxCtrl.Visible)
                    return afComboBoxCtrl;
                if (afEnumDropDown.Visible)
                    return afEnumDropDown;
                if (afTextButtonCtrl.Visible)
                    return afTextButtonCtrl;
                if (afFileCtrl.Visible)
                    return afFileCtrl;
                if (afDataTableCtrl.Visible)
                    return afDataTableCtrl;

                return this;
            }
        }

        /// <summary>
        /// Raises the CancelEditEvent. Called when the values in an individual
        /// cell should be canceled have been committed.
        /// </summary>
        /// <param name="e">Empty event args.</param>
        protected override void OnCancelEdit(EventArgs e)
        {
            base.OnCancelEdit(e);

            // Cancelling always ends the child's editing state after the base handling.
            SetEditing(false);
        }

        internal bool ParentHandlesPassingCharacters
        {
            get { return mParentHandlesPassingCharacters; }
            set { mParentHandlesPassingCharacters = value; }
        }

        /// <summary>
        /// Just like the textbox control on press. Add the character to the selected text
        /// and mark the control as editing.
        /// </summary>
        /// <param name="e">Arguements associated with the event.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Outside read-only mode, and unless the parent forwards characters itself, a typed
            // key replaces the whole text. For example, pressing 7 gives the text "7" with the
            // caret after it, and editing starts.
            base.OnKeyPress(e);
            if (!TextReadOnly && !ParentHandlesPassingCharacters)
            {
                // replace the selected text with the char.
                Text = e.KeyChar.ToString();
                // Position 1 puts the caret just after the single character that was typed.
                SelectionStart = 1;
                SelectionLength = 0;
                SetEditing(true);

                // TextChanged is raised explicitly, because the Text set above may be ignored by
                // the child's own event handling.
                OnTextChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Performs additional updates when a control is loaded.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Validation enabled for normal operation,
            // disabled on Cancelling the control.
            try
            {
                // Focus cannot leave a child while its validation fails.
                AutoValidate = AutoValidate.EnablePreventFocusChange;
                afDateTimePicker.AutoValidate = AutoValidate.EnablePreventFocusChange;
                afTextButtonCtrl.AutoValidate = AutoValidate.EnablePreventFocusChange;

                // SIZING THE CONTROL UPON LOAD IS DONE TO OVERRIDE ITS DEFAULT
                // AND DISPLAY THE CELL CORRECTLY, HENCE THE SetBoundsCore BELOW
                SetBoundsCore(Location.X, Location.Y, Width, Height, BoundsSpecified.Size);
            }
            catch (Exception)
            {
            }
        }

        private void control_Validated(object sender, EventArgs e)
        {
            Control control = sender as Control;
            // A Validated event from a hidden child is ignored, so only the shown editor drives
            // validation.
            if (control != null && !control.Visible)
            {
                return;
            }
            base.OnValidated(e);
        }

        /// <summary>
        /// Hidden children are ignored. The cell validates only while the sending child is actually
        /// editing.
        /// </summary>
        private void control_Validating(object sender, CancelEventArgs e)
        {
            Control control = sender as Control;
            if (control != null && !control.Visible)
            {
                return;
            }

            IGridControl gridControl = sender as IGridControl;
            if (gridControl != null && gridControl.Editing)
            {
                base.OnValidating(e);
            }
        }

        /// <summary>
        /// Text changed in a child control.
        /// </summary>
        /// <param name="sender">Okject that sent the event.</param>
        /// <param name="e">Event arguments.</param>
        protected override void afBaseControl_control_TextChanged(object sender, EventArgs e)
        {
            // Changes made while initializing, including selection and alignment updates made
            // under SaveInitializingState, neither mark the page dirty nor raise TextChanged.
            if (Initializing)
                return;

            if (TextChangesMarkAsDirty)
            {
                PageDirtyFlag = true;
            }

            OnTextChanged(e);
        }

        /// <summary>
        /// Nothing is done in the validated event of the cell. All the work
        /// is done in the commit event.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Nothing is done in the validating event of the cell.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Raises the Commit Event
        /// Called when the values in an individual cell should be committed.
        /// </summary>
        /// <param name="e">Commit Event Info.</param>
        protected override void OnCommit(CommitEventArgs e)
        {
            // Intentionally left blank
        }

        /// <summary>
        /// Commits the done in the validating event.
        ///</summary>
        protected override bool IssueCommit()
        {
            // No commit event is raised while initializing, and the commit is reported as
            // successful.
            if (Initializing)
            {
                return true;
            }

            // Create and fire Commit event for AF Grid on end-edit
            CommitEventArgs commitEvent = new CommitEventArgs(Text, null, Cell);

            // Fire CommitEvent
            base.OnCommit(commitEvent);

            // TFS-82101
            return commitEvent.CommitSuccessful;
        }

        private void control_Commit(object sender, CommitEventArgs e)
        {
            // The child's commit result is taken from the commit event that the cell raises to the
            // grid.
            e.CommitSuccessful = IssueCommit();
        }

        /// <summary>
        /// Overloaded SetBoundsCore to allow resizing of user control (just like any other Winforms).
        /// 
        ///<remarks>
        /// When all nested controls are onscreen, base.SetBoundsCore is called,
        /// to autoscroll w/GridView, but BUT height set to smallest Visible Child height.
        /// If some nested controls are not on screen, keep going through the nested children controls,
        /// assigning the base height to smallest child height for the visible children
        ///</remarks>
        ///</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The height passed in is replaced. If a chosen child exists, the height is the larger
            // of that child's height and the request. Otherwise it is the tallest grid child's
            // height. For example, with children of 22 and 24, none chosen, and a request of 20,
            // the height is 24. With a chosen child of 22 and a request of 30, the height is 30.
            try
            {
                int minHeight = Int32.MinValue;
                bool bFoundInvesibleNested = false;

                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    // each child control
                    Control controlInner = Controls[nIndex] as Control;
                    IGridControl gridControl = controlInner as IGridControl;
                    if (gridControl != null)
                    {
                        if (gridControl.VisibleChoice)
                        {
                            // Despite its name, this flag means a chosen child was found. The loop
                            // stops at the first one.
                            bFoundInvesibleNested = true;

                            // a message control is visible change the height and
                            // do not rely on the minHeight, go with what is in control
                            height = Math.Max(controlInner.Height, height);
                            break;
                        }
                        else
                        {
                            // find the tallest control to be our height if none of the
                            // children visible is taller than this we will use it
                            minHeight = Math.Max(controlInner.Height, minHeight);
                        }
                    }
                }
                // This replaces the height only when no child is chosen. minHeight starts at
                // Int32.MinValue, so at least one grid child is needed for a usable height.
                if (!bFoundInvesibleNested)
                {
                    height = minHeight;
                }
            }
            catch { }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// If true the dropdown appears immediately on receiving focus, otherwise not until
        /// the next mouse down.
        /// </summary>
        [DefaultValue(true),
        Bindable(true),
        Browsable(true),
        Description("If true the dropdown appears immediately on receiving focus, otherwise not until the next mouse down."),
        Category("AF")]
        public bool DropImmediately
        {
            get
            {
                // A missing combo box counts as dropping immediately.
                return afComboBoxCtrl == null ? true : afComboBoxCtrl.DropImmediately;
            }
            set
            {
                afComboBoxCtrl.DropImmediately = value;
                afTextButtonCtrl.DropImmediately = value;
                afEnumDropDown.DropImmediately = value;
            }
        }

        /// <summary>
        /// If set and the user cancels the edit, then editing will be canceled regardless of the
        /// IgnoreCancelKey. 
        /// </summary>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("If set and the user cancels the edit, then editing will be canceled regardless of the IgnoreCancelKey. "),
        Category("AF")]
        public override bool IssueCancelIfEditing
        {
            get
            {
                return mIssueCancelIfEditing;
            }
            set
            {
                mIssueCancelIfEditing = value;
                // The flag is copied to every grid child, whether or not it is shown.
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.IssueCancelIfEditing = value;
                    }
                }
            }
        }

        #endregion Methods

        #region Properties
        public int DisplayDigits { get; set; } = -5;

        /// <summary>
        /// Gets or sets the current AFDatabase from which to get the default values.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public AFDatabase AFDatabase
        {
            get { return mDatabase; }
            set { mDatabase = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pressing ENTER in a multiline TextBox 
        /// control creates a new line of text in the control or activates the default button 
        /// for the form.
        /// </summary>
        /// <returns>True if the ENTER key creates a new line of text in a multiline TextBox 
        /// control; false if pressing the ENTER key in a multiline TextBox control activates 
        /// the default button on the form. The default is false.</returns>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Gets or sets a value indicating whether pressing ENTER in a multiline TextBox control creates a new line of text in the control or activates the default button for the form."),
        Category("AF")]
        public virtual bool AcceptsReturn
        {
            get
            {
                return afTextBoxCtrl.AcceptsReturn;
            }
            set
            {
                afTextBoxCtrl.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Gets or sets the editing text.
        /// </summary>
        public virtual string Text
        {
            get { return EditedObjectString; }
            set
            {
                if (DoNotAllowChanges)
                {
                    return;
                }

                EditedObjectString = value;
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;

                // Only grid children receive the font.
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    Control control = Controls[nIndex];
                    if (control is IGridControl)
                    {
                        control.Font = value;
                    }
                }
            }
        }

        /// <summary>
        /// If set, the time will be converted to local time for display purposes. This is normally
        /// not required unless the time being used is to be used by the RDBMS storage, the display
        /// represents UTC and the local time needs to be obtained.
        /// </summary>
        [DefaultValue(true),
        Bindable(true),
        Browsable(true),
        Description("If set, the time will be converted to local time for display purposes."),
        Category("AF")]
        public override bool ConvertBetweenLocalAndUniversalTime
        {
            get
            {
                return afDateTimePicker.ConvertBetweenLocalAndUniversalTime;
            }
            set
            {
                afDateTimePicker.ConvertBetweenLocalAndUniversalTime = value;
            }
        }

        /// <summary>
        /// Event handler for size change events. Will call the base.
        /// </summary>
        ///<param name="e"> Event info object.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // now go through all the child controls and place them so that the
            // combobox bottom is shown correctly in the center of the control.
            // if the control is smaller than the child, center the child.
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                Control control = Controls[nIndex];
                if (control is IGridControl)
                {
                    Point loc = new Point(0, 0);
                    // A child shorter than the cell is centred vertically. For example, a cell 30
                    // high with a child 22 high puts the child at Y 4. A taller child is placed at
                    // the top.
                    if (Height > control.Height)
                    {
                        loc.Y = (Height - control.Height) / 2;
                    }
                    control.Location = loc;
                    control.Width = Width;
                }
            }
        }

        /// <summary>
        /// Selects all the text in the editing control.
        /// </summary>
        public override void SelectAllText()
        {
            base.SelectAllText();
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                IGridControl gridControl = Controls[nIndex] as IGridControl;
                if (gridControl != null)
                {
                    gridControl.SelectAllText();
                }
            }
        }

        /// <summary>
        /// Sets the focus to the current control.
        /// </summary>
        public override void SetFocus()
        {
            // Focus is not attempted before the handle exists or while the cell is hidden.
            if (IsHandleCreated && Visible)
            {
                Focus();
            }
        }


        /// <summary>
        /// Gets or sets the flag indicating AFTime entry should be used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool UseAFTime
        {
            get
            {
                return base.UseAFTime;
            }
            set
            {
                base.UseAFTime = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.UseAFTime = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the editing flag
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool Editing
        {
            get
            {
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    Control control = Controls[nIndex];
                    IGridControl gridControl = control as IGridControl;
                    if (gridControl != null)
                    {
                        // Editing is read from the first grid child that is chosen or visible.
                        // With none, the cell is not editing.
                        if (gridControl.VisibleChoice || control.Visible)
                        {
                            return gridControl.Editing;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the current cell this editing user control refers to.
        /// </summary>
        /// <value>The cell.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override AFGridViewCell Cell
        {
            get
            {
                return base.Cell;
            }
            set
            {
                base.Cell = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.Cell = value;
                    }
                }
            }
        }

        internal int SelectionStart
        {
            get
            {
                // The getter reads from the first visible editor. The combo and enum drop-downs
                // are not checked, so they report 0.
                if (afTextBoxCtrl.Visible)
                {
                    return afTextBoxCtrl.SelectionStart;
                }
                else if (afDateTimePicker.Visible)
                {
                    return afDateTimePicker.SelectionStart;
                }
                else if (afTextButtonCtrl.Visible)
                {
                    return afTextButtonCtrl.SelectionStart;
                }
                else if (afFileCtrl.Visible)
                {
                    return afFileCtrl.SelectionStart;
                }
                else if (afDataTableCtrl.Visible)
                {
                    return afDataTableCtrl.SelectionStart;
                }
                return 0;
            }
            set
            {
                try
                {
                    // These changes are made inside the initializing state, so they do not mark
                    // the page dirty.
                    SaveInitializingState(true);
                    afTextBoxCtrl.SelectionStart = value;
                    afDateTimePicker.SelectionStart = value;
                    afFileCtrl.SelectionStart = value;
                    afDataTableCtrl.SelectionStart = value;
                    // The button control takes the selection only when its text is editable.
                    if (!afTextButtonCtrl.TextReadOnly)
                    {
                        afTextButtonCtrl.SelectionStart = value;
                    }
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
        }

        internal int SelectionLength
        {
            get
            {
                if (afTextBoxCtrl.Visible)
                {
                    return afTextBoxCtrl.SelectionLength;
                }
                else if (afDateTimePicker.Visible)
                {
                    return afDateTimePicker.SelectionLength;
                }
                else if (afTextButtonCtrl.Visible)
                {
                    return afTextButtonCtrl.SelectionLength;
                }
                else if (afFileCtrl.Visible)
                {
                    return afFileCtrl.SelectionLength;
                }
                else if (afDataTableCtrl.Visible)
                {
                    return afDataTableCtrl.SelectionLength;
                }
                return 0;
            }
            set
            {
                try
                {
                    SaveInitializingState(true);
                    afTextBoxCtrl.SelectionLength = value;
                    afDateTimePicker.SelectionLength = value;
                    afFileCtrl.SelectionLength = value;
                    afDataTableCtrl.SelectionLength = value;
                    if (!afTextButtonCtrl.TextReadOnly)
                    {
                        afTextButtonCtrl.SelectionLength = value;
                    }
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
        }

        internal void ResetScroll()
        {
            try
            {
                SaveInitializingState(true);
                // Chosen children count as well as visible ones, so this works before visibility
                // is applied.
                if (afTextBoxCtrl.Visible || afTextBoxCtrl.VisibleChoice)
                {
                    afTextBoxCtrl.ResetScroll();
                }
                else if (afDateTimePicker.Visible || afDateTimePicker.VisibleChoice)
                {
                    afDateTimePicker.ResetScroll();
                }
                else if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
                {
                    afTextButtonCtrl.ResetScroll();
                }
                else if (afFileCtrl.Visible || afFileCtrl.VisibleChoice)
                {
                    afFileCtrl.ResetScroll();
                }
                else if (afDataTableCtrl.Visible || afDataTableCtrl.VisibleChoice)
                {
                    afDataTableCtrl.ResetScroll();
                }
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        internal void ScrollToCaret()
        {
            try
            {
                SaveInitializingState(true);
                if (afTextBoxCtrl.Visible)
                {
                    afTextBoxCtrl.ScrollToCaret();
                }
                else if (afDateTimePicker.Visible)
                {
                    afDateTimePicker.ScrollToCaret();
                }
                else if (afTextButtonCtrl.Visible)
                {
                    afTextButtonCtrl.ScrollToCaret();
                }
                else if (afFileCtrl.Visible)
                {
                    afFileCtrl.ScrollToCaret();
                }
                else if (afDataTableCtrl.Visible)
                {
                    afDataTableCtrl.ScrollToCaret();
                }
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        internal void SelectAll()
        {
            try
            {
                SaveInitializingState(true);
                if (afTextBoxCtrl.Visible)
                {
                    afTextBoxCtrl.SelectAll();
                }
                else if (afDateTimePicker.Visible)
                {
                    afDateTimePicker.SelectAll();
                }
                else if (afTextButtonCtrl.Visible)
                {
                    afTextButtonCtrl.SelectAll();
                }
                else if (afFileCtrl.Visible)
                {
                    afFileCtrl.SelectAll();
                }
                else if (afDataTableCtrl.Visible)
                {
                    afDataTableCtrl.SelectAll();
                }
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        internal HorizontalAlignment TextAlign
        {
            get
            {
                if (afTextBoxCtrl.Visible)
                {
                    return afTextBoxCtrl.TextAlign;
                }
                else if (afDateTimePicker.Visible)
                {
                    return afDateTimePicker.TextAlign;
                }
                else if (afTextButtonCtrl.Visible)
                {
                    return afTextButtonCtrl.TextAlign;
                }
                else if (afFileCtrl.Visible)
                {
                    return afFileCtrl.TextAlign;
                }
                else if (afDataTableCtrl.Visible)
                {
                    return afDataTableCtrl.TextAlign;
                }
                return HorizontalAlignment.Left;
            }
            set
            {
                try
                {
                    SaveInitializingState(true);
                    afTextBoxCtrl.TextAlign = value;
                    afDateTimePicker.TextAlign = value;
                    afFileCtrl.TextAlign = value;
                    afDataTableCtrl.TextAlign = value;
                    if (!afTextButtonCtrl.TextReadOnly)
                    {
                        afTextButtonCtrl.TextAlign = value;
                    }
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not this control is an array.
        /// </summary>
        ///<value>
        ///True if the underlying type is an array, false otherwise.
        ///</value>
        protected override bool IsAnArray
        {
            get { return base.IsAnArray; }
            set
            {
                base.IsAnArray = value;

                // Leaving array mode restores the user read-only flag on the button. Array mode
                // always unlocks it, so the array dialog can be opened.
                if (!value)
                {
                    afTextButtonCtrl.ReadOnly = mReadOnly;
                    return;
                }

                afTextButtonCtrl.ReadOnly = false;
            }
        }


        /// <summary>
        /// Gets or sets the read-only flag.
        /// </summary>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Gets or sets the read-only flag."),
        Category("AF")]
        public override bool ReadOnly
        {
            get
            {
                // The flag set by the user wins. Otherwise the chosen child decides. Combo boxes
                // report read-only through Enabled.
                if (mReadOnly)
                {//always check the user set read-only first. Its fastest.
                    return mReadOnly;
                }
                if (afTextBoxCtrl.VisibleChoice)
                {
                    return afTextBoxCtrl.ReadOnly;
                }
                if (afDateTimePicker.VisibleChoice)
                {
                    return afDateTimePicker.ReadOnly;
                }
                if (afComboBoxCtrl.VisibleChoice)
                {
                    return !afComboBoxCtrl.Enabled;
                }
                if (afEnumDropDown.VisibleChoice)
                {
                    return !afEnumDropDown.Enabled;
                }
                if (afTextButtonCtrl.VisibleChoice)
                {
                    return afTextButtonCtrl.ReadOnly;
                }
                if (afFileCtrl.VisibleChoice)
                {
                    return afFileCtrl.ReadOnly;
                }
                if (afDataTableCtrl.VisibleChoice)
                {
                    return afDataTableCtrl.ReadOnly;
                }
                return false;
            }
            set
            {
                mReadOnly = value;
                afTextBoxCtrl.ReadOnly = value;
                afDateTimePicker.ReadOnly = value;
                // An array keeps the button control writable, so the array dialog can still open.
                // The dialog receives mReadOnly and enforces read-only itself.
                afTextButtonCtrl.ReadOnly = value && IsArray ? false : value;
                afComboBoxCtrl.Enabled = !value;
                afEnumDropDown.Enabled = !value;
                afFileCtrl.ReadOnly = value;
                afDataTableCtrl.ReadOnly = value;
            }
        }

        /// <summary>
        /// Sets the read-only flag on the button control.
        /// </summary>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Sets the read-only flag on the button control."),
        Category("AF")]
        public bool ButtonReadOnly
        {
            get
            {
                // This flag applies only while the button control is shown or chosen. Otherwise
                // reads return false and writes are ignored.
                if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
                {
                    return afTextButtonCtrl.ButtonReadOnly;
                }
                return false;
            }
            set
            {
                if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
                {
                    afTextButtonCtrl.ButtonReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Sets the read-only flag on the text control.
        /// </summary>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Sets the read-only flag on the text control."),
        Category("AF")]
        public bool TextReadOnly
        {
            get
            {
                // The button control takes precedence over the text box. With neither shown or
                // chosen, reads return false and writes are ignored.
                if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
                {
                    return afTextButtonCtrl.TextReadOnly;
                }
                if (afTextBoxCtrl.Visible || afTextBoxCtrl.VisibleChoice)
                {
                    return afTextBoxCtrl.ReadOnly;
                }
                return false;
            }
            set
            {
                if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
                {
                    afTextButtonCtrl.TextReadOnly = value;
                }
                else if (afTextBoxCtrl.Visible || afTextBoxCtrl.VisibleChoice)
                {
                    afTextBoxCtrl.ReadOnly = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the flag indicating this cell has a value editor.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public bool HasValueEditor
        {
            get
            {
                return mHasValueEditor;
            }
            set
            {
                // A re-initialization is requested only on a change from false to true. Setting
                // the same value again, or turning it off, does nothing more.
                bool changed = (mHasValueEditor != value);

                mHasValueEditor = value;

                if (changed && value)
                {
                    ReinitializeTheObject = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating that the object should be reinitialized after
        /// all property change notifications have fired.
        /// </summary>
        protected bool ReinitializeTheObject
        {
            get
            {
                return mReinitializeTheObject;
            }
            set
            {
                mReinitializeTheObject = value;
                // Setting the flag to true also schedules the post-processing pass that performs
                // the re-initialization.
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets the object that was used to initialize this control.
        /// </summary>
        protected object TheInitializeObject
        {
            get
            {
                return mTheInitializeObject;
            }
            set
            {
                mTheInitializeObject = value;
            }
        }

        /// <summary>
        /// Execute the post processing event if there is one.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            // derived controls use this
            base.ExecutePostProcessEvent();

            // The flag is cleared before InitializeObject runs. If the flag is set again during
            // that call, the request is kept for the next pass instead of being lost.
            if (ReinitializeTheObject)
            {
                // do not reset until complete
                // just in case the property is changed during the initialization.
                ReinitializeTheObject = false;
                // Nothing is replayed if no object has been initialized yet.
                if (TheInitializeObject != null)
                {
                    InitializeObject(TheInitializeObject);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating that today (at midnight) should be used as default time. If the flag is false
        /// then DateTime.MinValue will be used.
        /// </summary>
        [DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Gets or sets the flag indicating that today (at midnight) should be used as default time. If the flag is false then DateTime.MinValue will be used."),
        Category("AF")]
        public bool UseTodayForDefaultTime
        {
            get { return mUseTodayForDefaultTime; }
            set
            {
                mUseTodayForDefaultTime = value;
                afDateTimePicker.UseTodayForDefaultTime = value;
            }
        }

        /// <summary>
        /// Initializes the object that this control will be represent or display.
        /// </summary>
        /// <param name="inObj">The in obj.</param>
        public override void InitializeObject(object inObj)
        {
            // This is cleared first so that a value-editor change made during this call can
            // request a fresh re-initialization afterwards.
            ReinitializeTheObject = false;  // false unless set in the update below.
            // The large-string state from a previous value is dropped even when the early return
            // below is taken.
            this.afTextButtonCtrl.ClearLargeStringEdit();
            // reset the control.

            // the control is read-only anyway, do not update it.
            if (DoNotAllowChanges)
            {
                return;
            }

            // The input is remembered before it is unwrapped, so ExecutePostProcessEvent can
            // replay the call with the original argument.
            TheInitializeObject = inObj;
            try
            {
                // These steps run inside try, so the finally block always restores the
                // initializing state and the read-only tracking on the button control, even if a
                // branch throws.
                afTextButtonCtrl.ContextButtonEnabled = false;
                this.afTextButtonCtrl.IgnoreReadOnlyStateChanges = true;
                // While initializing, child TextChanged events are ignored, so loading a value
                // does not set PageDirtyFlag.
                SaveInitializingState(true);
                this.afTextButtonCtrl.ShowPropertiesButton = false;

                IsAnArray = false;
                AFType afType = new AFType(inObj);
                // An AFType input is unwrapped to its VarType, so the branches below see a Type.
                // For any other input, arrays are detected directly.
                if (inObj is AFType)
                {
                    afType = inObj as AFType;
                    IsAnArray = afType.IsArray;
                    inObj = afType.VarType;
                }
                else
                {
                    Array objArray = inObj as Array;
                    IsAnArray = objArray != null;
                }

                // The edited object is cleared before any child is chosen, so a branch that does
                // not set it leaves it null.
                EditedObject = null;

                Type typeObject = inObj as Type;
                bool bAFTypeAnObject = typeObject != null;

                // All children are hidden and un-chosen first. Each branch below then picks
                // exactly one child through VisibleChoice.
                ClearChildVisiblity();
                SetActualEditedObject(inObj);

                // A value editor takes priority over every type check and always uses the button
                // control with read-only text.
                if (HasValueEditor)
                {
                    // A bare Type has no value, so a default instance is built. It is a table
                    // default when UseTodayForDefaultTime is set.
                    if (inObj is Type)
                    {
                        // Type to be passed i.e. (DateTime,Tag,etc...)
                        inObj = UseTodayForDefaultTime ? AFTableGridPage.GetDefaultTableObject(afType) : AFType.GetDefaultObject(afType.VarType);
                    }
                    this.afTextButtonCtrl.InitializeObject(inObj);
                    this.afTextButtonCtrl.VisibleChoice = true;
                    this.afTextButtonCtrl.TextReadOnly = true;
                    // This early return is still followed by the finally block, so visibility and
                    // focus are updated.
                    return;
                }
                else if (IsAnArray)
                {
                    // From FilterAttributes Attributes, display an object that 
                    // serializes and deserializes.
                    afType = new AFType(inObj);
                    UnderlyingArrayType = afType.BaseType;

                    if (inObj is Type)
                    {
                        // Type to be passed i.e. (DateTime,Tag,etc...)
                        inObj = UseTodayForDefaultTime ? AFTableGridPage.GetDefaultTableObject(afType) : AFType.GetDefaultObject(afType.VarType);
                    }
                    afTextButtonCtrl.InitializeObject(inObj);
                    afTextButtonCtrl.TextReadOnly = true;
                    afTextButtonCtrl.VisibleChoice = true;
                    EditedObject = inObj;
                }
                else if (inObj is DateTime || (bAFTypeAnObject && afType.IsDate))
                {
                    // A real DateTime is shown as is. A date Type starts empty so that opening and
                    // closing the picker does not produce a change.
                    if (!bAFTypeAnObject)
                    {
                        afDateTimePicker.InitializeObject(inObj);
                    }
                    else
                    {
                        // We should set the EditedObject to NULL so we don't generate a Transaction
                        // if the user opens and closes the drop down without editing the 
                        // value.  Previously the value (in the Date Picker) was set to DefaultDate = New-Date.
                        SetActualEditedObject(null);
                        afDateTimePicker.InitializeObject(null);
                    }

                    afDateTimePicker.VisibleChoice = true;
                    UnderlyingArrayType = typeof(DateTime);
                }
                else if (inObj is bool || (bAFTypeAnObject && afType.IsBoolean))
                {
                    // A bool Type has no value, so the default value is stored and shown.
                    if (!bAFTypeAnObject)
                    {
                        afComboBoxCtrl.InitializeObject(inObj);
                    }
                    else
                    {
                        // need to set to default value here
                        SetActualEditedObject(AFType.GetDefaultObject(afType.VarType));
                        afComboBoxCtrl.InitializeObject(mActualEditedObject);

                    }
                    afComboBoxCtrl.VisibleChoice = true;
                    afComboBoxCtrl.AccessibleDescription = NonTranslatable.AC_BooleanChoices;
                    UnderlyingArrayType = typeof(bool);
                }
                else if (inObj is AFEnumerationSet || inObj is AFEnumerationValue)
                {
                    // if there is no enumeration set, this is a raw enum and cannot know the enum,
                    // so display just a read-only text string and we cannot edit the value.
                    AFEnumerationValue enumValue = inObj as AFEnumerationValue;
                    // This is an enumeration value with no set, so the allowed values are unknown.
                    // It is shown as read-only text.
                    if (enumValue != null && enumValue.EnumerationSet == null)
                    {
                        this.afTextBoxCtrl.VisibleChoice = true;
                        this.afTextBoxCtrl.InitializeObject(enumValue);
                        this.afTextBoxCtrl.ReadOnly = true;
                        EditedObject = inObj;
                    }
                    else
                    {
                        // this is a mutable AFEnum
                        afEnumDropDown.InitializeObject(inObj);
                        afEnumDropDown.VisibleChoice = true;
                        afEnumDropDown.AccessibleDescription = NonTranslatable.AC_EnumerationChoices;
                    }
                    // Both enumeration paths record AFEnumerationValue as the underlying type.
                    UnderlyingArrayType = typeof(AFEnumerationValue);
                }
                else if (inObj is AFAttribute || inObj is AFElement)
                {
                    // References are picked through the browse button, not typed, so the text is
                    // read-only and the properties button is offered.
                    afTextButtonCtrl.TextReadOnly = true;
                    afTextButtonCtrl.VisibleChoice = true;
                    afTextButtonCtrl.ShowPropertiesButton = true;
                    afTextButtonCtrl.ContextButtonEnabled = true;
                    EditedObject = inObj;

                    UnderlyingArrayType = inObj.GetType();

                }
                else if (inObj is AFFile)
                {
                    UnderlyingArrayType = typeof(AFFile);
                    afFileCtrl.VisibleChoice = true;
                    afFileCtrl.InitializeObject(inObj);
                    EditedObject = inObj;
                }
                else if (inObj is DataTable)
                {
                    UnderlyingArrayType = typeof(DataTable);
                    afDataTableCtrl.VisibleChoice = true;
                    afDataTableCtrl.InitializeObject(inObj);
                    EditedObject = inObj;
                }
                else if (typeObject != null && AFType.IsAnAFFile(typeObject))
                {
                    UnderlyingArrayType = typeof(AFFile);
                    afFileCtrl.VisibleChoice = true;
                }
                else if (typeObject != null && AFType.AnObjectType(typeObject))
                {
                    UnderlyingArrayType = typeObject;
                    afTextButtonCtrl.TextReadOnly = true;
                    afTextButtonCtrl.VisibleChoice = true;

                    // The text button shows the null-type text in every case in this branch. It
                    // becomes read-only for null types and for object types.
                    if (AFType.IsNullType(UnderlyingArrayType) || !AFType.IsObjectType(UnderlyingArrayType))
                    {
                        EditedObject = null;
                    }

                    if (AFType.IsNullType(UnderlyingArrayType))
                    {
                        afTextButtonCtrl.ReadOnly = true;
                    }
                    afTextButtonCtrl.Text = Resources.TYPE_Null;

                    if (AFType.IsObjectType(typeObject))
                    {
                        afTextButtonCtrl.ReadOnly = true;
                    }
                }
                else
                {
                    // as a non-attribute assume the parameter type string
                    // the set the value with the parameter toString()

                    object defaultObject;
                    // A plain Type gets a default value in a text box, which is editable.
                    if (typeObject != null)
                    {
                        UnderlyingArrayType = typeObject;

                        // Type to be passed i.e. (DateTime, Tag, etc...)
                        defaultObject = UseTodayForDefaultTime ? AFTableGridPage.GetDefaultTableObject(UnderlyingArrayType) : AFType.GetDefaultObject(UnderlyingArrayType);
                        afTextBoxCtrl.InitializeObject(defaultObject);
                        afTextBoxCtrl.VisibleChoice = true;
                    }
                    else
                    {
                        // Assigning the object to a property default (0?, false, 0.0,
                        // etc...) will result in losing data.  Initialize the control
                        // to a "(null)" string and made this state read-only.
                        // For example:   (Int32 x = 1) = false == 0 or (Boolean b=1) = 1 
                        if (inObj == null)
                        {
                            afTextButtonCtrl.TextReadOnly = true;
                            afTextButtonCtrl.VisibleChoice = true;
                            afTextButtonCtrl.ReadOnly = true;
                            afTextButtonCtrl.Text = Resources.TYPE_Null;
                        }
                        else
                        {
                            string objStr = inObj as string;
                            // If the string contains control characters, then we can not 
                            // edit the string correctly.  We need to use the LSE instead.
                            // Strings of 100 characters or more also use the LSE,
                            // which is important for speed for large variable length strings.
                            if (!ContainsControlCharacters(objStr, true) && ((objStr == null) || (objStr.Length < 100)))
                            {
                                afTextBoxCtrl.InitializeObject(inObj);
                                afTextBoxCtrl.VisibleChoice = true;
                            }
                            else
                            {
                                this.afTextButtonCtrl.SetLargeStringEdit(objStr);
                                afTextButtonCtrl.VisibleChoice = true;
                            }
                            UnderlyingArrayType = inObj.GetType();
                        }
                    }
                }
            }
            finally
            {
                // This order matters. Visibility is applied before the initializing state is
                // restored, and focus is moved last, after read-only tracking on the button is
                // re-enabled.
                UpdateChildVisiblity();
                Uninitialized = false;
                RestoreInitializingState();
                this.afTextButtonCtrl.IgnoreReadOnlyStateChanges = false;
                UpdateChildFocus();
            }
        }

        #region Static Methods
        /// <summary>
        /// Determines whether the specified string contains control characters.
        /// </summary>
        /// <param name="str">The string being checked.</param>
        /// <param name="includeTrailingSpaces">if set to <c>true</c> [include trailing spaces].</param>
        /// <returns>
        /// 	<c>true</c> if the specified string contains control characters; otherwise, <c>false</c>.
        /// </returns>
        internal static bool ContainsControlCharacters(string str, bool includeTrailingSpaces)
        {
            // Null and empty strings count as having no control characters.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            foreach (char c in str)
            {
                if (Char.IsControl(c))
                {
                    return true;
                }
            }
            // A trailing space is treated like a control character when requested. For example, "a
            // b" returns false and "ab " returns true.
            if (includeTrailingSpaces && str[str.Length - 1] == ' ')
            {
                return true;
            }
            return false;
        }
        #endregion Static Methods

        /// <summary>
        /// Updates the child focus.
        /// </summary>
        private void UpdateChildFocus()
        {
            // The shown child is focused only if the cell already holds focus and is visible, so
            // loading a value never steals focus.
            if (!this.ContainsFocus || !this.Visible)
            {
                return;
            }

            if (afTextBoxCtrl.VisibleChoice)
            {// this will reverse set the focus
                afTextBoxCtrl.SetFocus();
            }
            else if (afDateTimePicker.VisibleChoice)
            {// this will reverse set the focus
                afDateTimePicker.SetFocus();
            }
            else if (afComboBoxCtrl.VisibleChoice)
            {// this will reverse set the focus
                afComboBoxCtrl.SetFocus();
            }
            else if (afTextButtonCtrl.VisibleChoice)
            {// this will reverse set the focus
                afTextButtonCtrl.SetFocus();
            }
            else if (afFileCtrl.VisibleChoice)
            {// this will reverse set the focus
                afFileCtrl.SetFocus();
            }
            else if (afDataTableCtrl.VisibleChoice)
            {// this will reverse set the focus
                afDataTableCtrl.SetFocus();
            }
            else if (afEnumDropDown.VisibleChoice)
            {// this will reverse set the focus
                afEnumDropDown.SetFocus();
            }
        }

        /// <summary>
        /// Focus to control
        /// </summary>
        /// <returns>
        /// true if the control has focus; otherwise, false.
        /// </returns>
        public bool Focus()
        {
            // The cell focuses itself first and then moves focus to its visible child. The result
            // is true if either succeeded.
            bool result = base.Focus();
            if (afTextBoxCtrl.Visible)
            {// this will reverse set the focus
                return (afTextBoxCtrl.Focus() || result);
            }
            else if (afDateTimePicker.Visible)
            {// this will reverse set the focus
                return (afDateTimePicker.Focus() || result);
            }
            else if (afComboBoxCtrl.Visible)
            {// this will reverse set the focus
                return (afComboBoxCtrl.Focus() || result);
            }
            else if (afTextButtonCtrl.Visible)
            {// this will reverse set the focus
                return (afTextButtonCtrl.Focus() || result);
            }
            else if (afFileCtrl.Visible)
            {// this will reverse set the focus
                return (afFileCtrl.Focus() || result);
            }
            else if (afDataTableCtrl.Visible)
            {// this will reverse set the focus
                return (afDataTableCtrl.Focus() || result);
            }
            else if (afEnumDropDown.Visible)
            {// this will reverse set the focus
                return (afEnumDropDown.Focus() || result);
            }
            return result;
        }

        /// <summary>
        /// Override SetEditing to fire it off to the child object.
        /// </summary>
        /// <param name="bEditing">The editing flag.</param>
        public override void SetEditing(bool bEditing)
        {
            // The editing state goes only to the first chosen or visible child, in this fixed
            // order.
            if (afTextBoxCtrl.Visible || afTextBoxCtrl.VisibleChoice)
            {
                afTextBoxCtrl.SetEditing(bEditing);
            }
            else if (afDateTimePicker.Visible || afDateTimePicker.VisibleChoice)
            {
                afDateTimePicker.SetEditing(bEditing);
            }
            else if (afComboBoxCtrl.Visible || afComboBoxCtrl.VisibleChoice)
            {
                afComboBoxCtrl.SetEditing(bEditing);
            }
            else if (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice)
            {
                afTextButtonCtrl.SetEditing(bEditing);
            }
            else if (afFileCtrl.Visible || afFileCtrl.VisibleChoice)
            {
                afFileCtrl.SetEditing(bEditing);
            }
            else if (afDataTableCtrl.Visible || afDataTableCtrl.VisibleChoice)
            {
                afDataTableCtrl.SetEditing(bEditing);
            }
            else if (afEnumDropDown.Visible || afEnumDropDown.VisibleChoice)
            {
                afEnumDropDown.SetEditing(bEditing);
            }
        }

        private bool ObjectControlsVisible()
        {
            return (afTextButtonCtrl.Visible || afTextButtonCtrl.VisibleChoice ||
                afFileCtrl.Visible || afFileCtrl.VisibleChoice ||
                afDataTableCtrl.Visible || afDataTableCtrl.VisibleChoice);
        }

        internal object ActualEditedObject
        {
            get { return mActualEditedObject; }
        }

        private void SetActualEditedObject(object inObj)
        {
            mActualEditedObject = inObj;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the object this user control views.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override object EditedObject
        {
            // The order of these checks decides which source wins. A file type reads from the file
            // editor, and a data table type reads from the table editor. Arrays and object
            // references come from the stored object. Anything else comes from the first grid
            // child in Controls order, whatever its visibility.
            get
            {
                // we cannot assume a type here.
                if ((AFType.AnObjectType(UnderlyingArrayType) && AFType.IsAnAFFile(UnderlyingArrayType) && !AFType.IsArrayType(mEditedObject)))
                {
                    return afFileCtrl.AFFile;
                }
                else if (AFType.IsADataTable(UnderlyingArrayType))
                {
                    return afDataTableCtrl.DataTable;
                }
                else if (IsAnArray || (AFType.AnObjectType(UnderlyingArrayType) && ObjectControlsVisible() || mEditedObject != null && AFType.IsObjectType(mEditedObject.GetType())))
                {
                    return mEditedObject;
                }
                else
                {
                    // This returns from the first IGridControl found. It does not check
                    // VisibleChoice, so the result depends on the order in which
                    // InitializeComponent added the children.
                    for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                    {
                        IGridControl gridControl = Controls[nIndex] as IGridControl;
                        if (gridControl != null)
                        {
                            return gridControl.EditedObject;
                        }
                    }
                    // There are no grid children, so callers get an empty string rather than null.
                    return string.Empty;
                }
            }
            set
            {
                // While changes are blocked, both the stored object and the children stay as they
                // were.
                if (DoNotAllowChanges)
                {
                    return;
                }
                // Both copies are kept in step. ActualEditedObject reports what was last assigned,
                // while mEditedObject feeds the getter and AFSelection.
                SetActualEditedObject(value);
                mEditedObject = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    // Only the chosen child gets the value. Hidden children keep whatever they
                    // held before.
                    if (gridControl != null && gridControl.VisibleChoice)
                    {
                        // Editing is captured before the assignment and put back in finally,
                        // because setting a child's value can change its editing state. Without
                        // this, a programmatic set would start or end an edit.
                        bool bEditing = Editing;
                        try
                        {
                            gridControl.EditedObject = value;
                        }
                        finally
                        {
                            SetEditing(bEditing);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the object this user control views.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override string EditedObjectString
        {
            get
            {
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    // Only the chosen child is read. With no chosen child the text is empty.
                    if (gridControl != null && gridControl.VisibleChoice)
                    {
                        return gridControl.EditedObjectString;
                    }
                }
                return string.Empty;
            }
            set
            {
                // This setter guards the same way as the EditedObject setter, and also restores
                // the editing flag after each child is set.
                if (DoNotAllowChanges)
                {
                    return;
                }

                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null && gridControl.VisibleChoice)
                    {
                        // The editing flag is captured and restored here for the same reason as in
                        // the EditedObject setter.
                        bool bEditting = Editing;
                        try
                        {
                            gridControl.EditedObjectString = value;
                        }
                        finally
                        {
                            SetEditing(bEditting);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the selection
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override object AFSelection
        {
            get
            {
                object result = null;
                // Arrays and object types return the stored object. The date picker returns its
                // DateTime. Any other case returns the first actually visible grid child's value,
                // or null if none is visible.
                if (IsAnArray || AFType.AnObjectType(UnderlyingArrayType))
                {
                    result = mEditedObject;
                }
                else if (afDateTimePicker.Visible)
                {
                    result = afDateTimePicker.DateTime;
                }
                else
                {
                    for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                    {
                        Control control = Controls[nIndex];
                        IGridControl gridControl = control as IGridControl;
                        if (gridControl != null && control.Visible)
                        {
                            result = gridControl.EditedObject;
                            break;
                        }
                    }
                }
                return result;
            }
            set
            {
                // The setter re-initializes the chosen child instead of assigning EditedObject. It
                // has no DoNotAllowChanges check.
                mEditedObject = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null && gridControl.VisibleChoice)
                    {
                        gridControl.InitializeObject(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets an underlying object type.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override Type UnderlyingArrayType
        {
            get
            {
                return base.UnderlyingArrayType;
            }
            set
            {
                base.UnderlyingArrayType = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.UnderlyingArrayType = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the underlying AFGridView base flag.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool GridViewBase
        {
            get { return mbAFGridViewBase; }
            set
            {
                mbAFGridViewBase = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.GridViewBase = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag to indicate should watch for the cancel key.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool IgnoreCancelKey
        {
            get
            {
                return base.IgnoreCancelKey;
            }
            set
            {
                base.IgnoreCancelKey = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.IgnoreCancelKey = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating that pressing the enter key should commit the
        /// changes to the Grid cell.
        /// </summary>
        ///<remarks> This will only work if the gridview base is set on this control.</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool CommitOnEnterKey
        {
            get
            {
                return base.CommitOnEnterKey;
            }
            set
            {
                base.CommitOnEnterKey = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.CommitOnEnterKey = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating that pressing the enter key should commit the
        /// changes to the Grid cell only if the cell is being edited.
        /// </summary>
        ///<remarks> This will only work if the gridview base is set on this control.</remarks>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false),
        Browsable(false)]
        public override bool CommitOnEnterKeyOnlyOnEditing
        {
            get
            {
                return base.CommitOnEnterKeyOnlyOnEditing;
            }
            set
            {
                base.CommitOnEnterKeyOnlyOnEditing = value;
                for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
                {
                    IGridControl gridControl = Controls[nIndex] as IGridControl;
                    if (gridControl != null)
                    {
                        gridControl.CommitOnEnterKeyOnlyOnEditing = value;
                    }
                }
            }
        }

        #endregion Properties

        /// <summary>
        /// Event Handler for gaining input focus.
        /// </summary>
        /// <param name="e">The event arguements.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The first child that is both visible and chosen is brought to the front. It is
            // focused only if focus is not already inside it.
            Control controlVisibleChoice = null;
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                Control control = Controls[nIndex];
                IGridControl gridControl = control as IGridControl;
                if (gridControl != null && control.Visible && gridControl.VisibleChoice)
                {
                    controlVisibleChoice = control;
                    break;
                }
            }

            if (controlVisibleChoice != null)
            {
                controlVisibleChoice.BringToFront();
                if (!controlVisibleChoice.ContainsFocus)
                    controlVisibleChoice.Focus();
            }
        }

        /// <summary>
        /// Resets the read only of controls
        /// </summary>
        public virtual void ResetReadOnly()
        {
            // right-click functionality always allows Paste
            // which would change the values in the text boxes.
            // Need to turn them off for display only users.
            afTextBoxCtrl.ReadOnly = IsSecurityReadOnly;
            // The button control is made read-only in text, button and whole control for
            // security-restricted users.
            afTextButtonCtrl.TextReadOnly = IsSecurityReadOnly;
            afTextButtonCtrl.ButtonReadOnly = IsSecurityReadOnly;
            afTextButtonCtrl.ReadOnly = IsSecurityReadOnly;

            afDateTimePicker.ReadOnly = IsSecurityReadOnly;

            afTextButtonCtrl.ReadOnly = IsSecurityReadOnly;
            afComboBoxCtrl.Enabled = !IsSecurityReadOnly;
            afEnumDropDown.Enabled = !IsSecurityReadOnly;

            afFileCtrl.ReadOnly = IsSecurityReadOnly;

            afDataTableCtrl.ReadOnly = IsSecurityReadOnly;
        }

        /// <summary>
        /// Updates the child visibility.
        /// </summary>
        protected void UpdateChildVisiblity()
        {
            // A hidden cell hides every child. The chosen child is shown again by the call from
            // OnVisibleChanged.
            if (!Visible)
            {
                afTextBoxCtrl.Visible = false;
                afComboBoxCtrl.Visible = false;
                afTextButtonCtrl.Visible = false;
                afDateTimePicker.Visible = false;
                afFileCtrl.Visible = false;
                afDataTableCtrl.Visible = false;
                afEnumDropDown.Visible = false;
                return;
            }

            // one and only one of the children that are visible.
            // set the bounds and send the ones not selected behind
            // the control and set the control visiblle True.
            Control controlVisibleChoice = null;
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                Control control = Controls[nIndex];
                IGridControl gridControl = control as IGridControl;

                if (gridControl != null)
                {
                    // This keeps the last chosen child found. Other visible children are hidden
                    // and sent back, so only one editor is shown.
                    if (gridControl.VisibleChoice)
                    {
                        controlVisibleChoice = control;
                    }
                    else if (control.Visible)
                    {
                        control.Visible = false;
                        control.SendToBack();
                    }
                }
            }

            if (controlVisibleChoice != null)
            {
                // The chosen child is re-enabled here, even if read-only handling had disabled it
                // earlier.
                controlVisibleChoice.Enabled = true;
                controlVisibleChoice.Visible = true;
                controlVisibleChoice.BringToFront();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.VisibleChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateChildVisiblity();
        }

        /// <summary>
        /// Clear All the children of their visiblity setting.
        /// </summary>
        protected void ClearChildVisiblity()
        {
            // close any dropdown
            afComboBoxCtrl.DroppedDown = false;
            afEnumDropDown.ContextMenuDropDown.Hide();
            for (int nIndex = 0; nIndex < Controls.Count; nIndex++)
            {
                Control control = Controls[nIndex];
                IGridControl gridControl = control as IGridControl;
                if (gridControl != null)
                {
                    // The chosen mark and the actual visibility are both cleared, so the next
                    // initialization starts from nothing.
                    gridControl.VisibleChoice = false;
                }

                if (control != null)
                {
                    control.Visible = false;
                }
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private AFDateTimePickerCtrl afDateTimePicker;
        private AFTextBoxCtrl afTextBoxCtrl;
        private AFTextButtonCtrl afTextButtonCtrl;
        private AFComboBox afComboBoxCtrl;
        private AFFileCtrl afFileCtrl;
        private AFDataTableCtrl afDataTableCtrl;
        private AFEnumDropDown afEnumDropDown;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AFValueCell));
            this.afDateTimePicker = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
            this.afTextButtonCtrl = new OSIsoft.AF.UI.AFTextButtonCtrl();
            this.afTextBoxCtrl = new OSIsoft.AF.UI.AFTextBoxCtrl();
            this.afComboBoxCtrl = new OSIsoft.AF.UI.AFComboBox();
            this.afFileCtrl = new OSIsoft.AF.UI.AFFileCtrl();
            this.afDataTableCtrl = new OSIsoft.AF.UI.AFDataTableCtrl();
            this.afEnumDropDown = new OSIsoft.AF.UI.AFEnumDropDown();
            this.SuspendLayout();
            // 
            // afDateTimePicker
            // 
            this.afDateTimePicker.AcceptsReturn = false;
            this.afDateTimePicker.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afDateTimePicker.ConvertBetweenLocalAndUniversalTime = true;
            this.afDateTimePicker.ImageIndex = 1;
            resources.ApplyResources(this.afDateTimePicker, "afDateTimePicker");
            this.afDateTimePicker.MinimumSize = new System.Drawing.Size(0, 22);
            this.afDateTimePicker.Name = "afDateTimePicker";
            this.afDateTimePicker.TabStop = false;
            // 
            // afTextButtonCtrl
            // 
            this.afTextButtonCtrl.AcceptsReturn = false;
            this.afTextButtonCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afTextButtonCtrl.ConvertBetweenLocalAndUniversalTime = true;
            this.afTextButtonCtrl.DisplayDialogOnUserMouseClick = true;
            resources.ApplyResources(this.afTextButtonCtrl, "afTextButtonCtrl");
            this.afTextButtonCtrl.MinimumSize = new System.Drawing.Size(0, 22);
            this.afTextButtonCtrl.Name = "afTextButtonCtrl";
            this.afTextButtonCtrl.TabStop = false;
            // 
            // afTextBoxCtrl
            // 
            this.afTextBoxCtrl.IssueCancelIfEditing = false;
            resources.ApplyResources(this.afTextBoxCtrl, "afTextBoxCtrl");
            this.afTextBoxCtrl.Name = "afTextBoxCtrl";
            this.afTextBoxCtrl.TabStop = false;
            // 
            // afComboBoxCtrl
            // 
            this.afComboBoxCtrl.ConvertBetweenLocalAndUniversalTime = true;
            this.afComboBoxCtrl.FormattingEnabled = true;
            resources.ApplyResources(this.afComboBoxCtrl, "afComboBoxCtrl");
            this.afComboBoxCtrl.Name = "afComboBoxCtrl";
            this.afComboBoxCtrl.TabStop = false;
            this.afComboBoxCtrl.UseAFTime = true;
            // 
            // afEnumDropDown
            // 
            this.afEnumDropDown.ConvertBetweenLocalAndUniversalTime = true;
            this.afEnumDropDown.FormattingEnabled = true;
            resources.ApplyResources(this.afEnumDropDown, "afEnumDropDown");
            this.afEnumDropDown.Name = "afEnumDropDown";
            this.afEnumDropDown.TabStop = false;
            this.afEnumDropDown.UseAFTime = true;
            // 
            // afFileCtrl
            // 
            this.afFileCtrl.AcceptsReturn = false;
            this.afFileCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afFileCtrl.ConvertBetweenLocalAndUniversalTime = true;
            resources.ApplyResources(this.afFileCtrl, "afFileCtrl");
            this.afFileCtrl.MinimumSize = new System.Drawing.Size(0, 22);
            this.afFileCtrl.Name = "afFileCtrl";
            this.afFileCtrl.TabStop = false;
            // 
            // afDataTableCtrl
            // 
            this.afDataTableCtrl.AcceptsReturn = false;
            this.afDataTableCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afDataTableCtrl.ConvertBetweenLocalAndUniversalTime = true;
            resources.ApplyResources(this.afDataTableCtrl, "afDataTableCtrl");
            this.afDataTableCtrl.MinimumSize = new System.Drawing.Size(0, 22);
            this.afDataTableCtrl.Name = "afDataTableCtrl";
            this.afDataTableCtrl.TabStop = false;
            // 
            // AFValueCell
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.afDataTableCtrl);
            this.Controls.Add(this.afFileCtrl);
            this.Controls.Add(this.afComboBoxCtrl);
            this.Controls.Add(this.afTextBoxCtrl);
            this.Controls.Add(this.afDateTimePicker);
            this.Controls.Add(this.afTextButtonCtrl);
            this.Controls.Add(this.afEnumDropDown);
            this.MinimumSize = new System.Drawing.Size(0, 22);
            this.Name = "AFValueCell";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Component Designer generated code
    }
    #endregion Aggregate_Class

}
