using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

using OSIsoft.AF;
using OSIsoft.AF.UI;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using System.Text;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The basic control for editing Checkboxes in AFGridView. 
    /// You can use this class in your own <see cref="AFGridView"/>, or
    /// you can replace this class with your own to completely change the
    /// look of Checkboxes in your application. To do that, create your
    /// own class that implements the <see cref="IGridControl"/> interface
    /// and instantiate your class. The easier choice is simply to
    /// create your own class derived from <see cref="AFCheckBox"/>, 
    /// and override some or all of the methods. 
    /// </summary>
    /// <remarks>
    /// Instantiate an object of this class to edit Checkboxes in AFGridView. 
    /// This is not derived from <see cref="AFValueTypedCell"/> 
    /// since you can use a single instance for many cells and you don't want to 
    /// instantiate a whole bunch of objects when you really only need one. 
    /// Since the primary focus is on saving real estate on the Grid, all
    /// efforts are made to use any extra space remaining in the cell for this
    /// control.
    /// </remarks>
    public class AFCheckBox : CheckBox, IGridControl
    {
        #region Protected Members

        /// <summary>
        ///  Fired when the control is canceled with the <see cref="CancelEdit"/>
        ///  method.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when editing changes are canceled.")]
        public event CancelEditEventHandler CancelEdit;

        #region access properties

        /// <summary>
        /// True only while OnCommit runs; PreventEditingSet can only be set to true while this
        /// holds.
        /// </summary>
        protected bool DuringValidation { get; set; }

        #endregion

        #endregion

        #region Public Members

        private bool mReadOnly = false;

       
        #region Methods

        /// <summary>
        /// Override this to get special behavior around the cancel event.
        /// Remember to call your base class implementation if you want to
        /// make sure the <see cref="AFCheckBox"/> implementation is called.
        /// </summary>
        /// <param name="e">Empty in the case of cancel.</param>
        protected virtual void OnCancelEdit(EventArgs e)
        {
            // Handlers run before the editing flag is cleared, so they can still see Editing as
            // true.
            if (CancelEdit != null)
            {
                CancelEdit(this, e);
            }

            SetEditing(false);
        }

        /// <summary>
        /// Do all the work to cancel the editing. The editor should also call this
        /// method.
        /// <seealso cref="IssueCancelIfEditing"/>
        /// <seealso cref="PreventEditingSet"/>
        /// </summary>
        public virtual void CancelTheEditing()
        {
            // The order matters: PreventEditingSet is stored as true only during validation, so
            // this stops a commit in progress from putting the control back into editing after the
            // cancel.
            this.OnCancelEdit(EventArgs.Empty);
            this.PreventEditingSet = true;
        }

        /// <summary>
        /// Override this if your control may not want all this focus flying about.
        /// You can override this function to modify "what happens when 
        /// <see cref="AFGridView"/> wants to select all the text in this control" behavior. 
        /// </summary>
        public virtual void SelectAllText()
        {
        }

        /// <summary>
        /// This control can override to switch to editing this value.
        /// In particular, this control can also switch back to non-editing with this call.
        /// </summary>
        public virtual void SetFocus()
        {
            // Focus is only requested once a window handle exists and the control is shown.
            if (this.IsHandleCreated && this.Visible)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// This is for the times that you need to have an editing control
        /// force validation before going on. This method should only be used
        /// when you know that you need this. It has more overhead than for instance 
        /// just overriding 
        /// <see cref="AFCheckBox.IssueCommit"/> and doing the decision right here.
        /// </summary>
        /// <returns>True if commit, and false if canceled.</returns>
        public virtual bool ForcedValidation()
        {
            // will be false when cancel happens
            bool bRet = true;
            // Outside editing there is nothing to validate and the result is always true.
            if (Editing)
            {
                // issue a fake call to validation to see what it decides to do
                // this is a little sketchy
                try
                {
                    // Runs Validating handlers directly, without a focus change, and reads back
                    // their Cancel decision. Any exception is ignored and counts as a commit.
                    CancelEventArgs e = new CancelEventArgs();
                    OnValidating(e);
                    bRet = !e.Cancel;
                }
                catch
                {
                }
            }
            return bRet;
        }

        #region conversion properties

        /// <summary>
        /// By default, times are converted to local time during conversion. 
        /// Setting this property to <see langword="false"/> will reverse that behavior.
        /// </summary>
        [Category("AF")]
        [Description("If set, the time will be converted to local time for display purposes.")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool ConvertBetweenLocalAndUniversalTime
        {
            get { return mbConvertBetweenLocalAndUniversalTime; }
            set { mbConvertBetweenLocalAndUniversalTime = value; }
        }

        /// <summary>
        /// When true, AFTime will be used for conversions.
        /// </summary>
        [Category("AF")]
        [Description("If set, AFTime will be used for conversions.")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(true)]
        public virtual bool UseAFTime
        {
            get { return mbUseAFTime; }
            set { mbUseAFTime = value; }
        }

        #endregion conversion properties

        /// <summary>
        /// Will return true if there was nothing editable,
        /// or there is a valid edit. If user issues a commit,
        /// and it's not true, we may be in trouble!
        /// </summary>
        public virtual bool Committed()
        {
            // Not editing counts as committed, so no Commit event is raised.
            if (!Editing)
                return true;

            return IssueCommit();
        }

        /// <summary>
        /// Centralized mechanism for the commit that get's the minimum activity done
        /// before the OnCommit handling.
        /// </summary>
        /// <returns>the success of the commit</returns>
        protected bool IssueCommit()
        {
            // The cell is passed along so handlers know which grid cell the text belongs to.
            CommitEventArgs args = new CommitEventArgs(this.Text, null, this.Cell);
            OnCommit(args);
            return args.CommitSuccessful;
        }

        /// <summary>
        /// Override this if you want to override how the actual commit gets handled.
        /// Remember to call your base class implementation, and all event handlers.
        /// Upon return of this, assuming the return is necessary, the <see cref="AFGridView"/>
        /// object will issue <see cref="AFCheckBox.Committed"/> to handle the commit event.
        /// </summary>
        /// <param name="e">Includes the result of the commit operation</param>
        [Category("AF")]
        [Description("Event raised when editing changes are committed.")]
        public event CommitEventHandler Commit;
        protected virtual void OnCommit(CommitEventArgs e)
        {
            try
            {
                DuringValidation = true;
                // With no Commit handler, the editing state is left unchanged and CommitSuccessful
                // keeps whatever default CommitEventArgs has.
                if (Commit != null)
                {
                    Commit(this, e);
                    // A handler that called CancelTheEditing has already left editing mode.
                    // Otherwise a failed commit stays in editing and a successful one leaves it.
                    if (!PreventEditingSet)
                        SetEditing(!e.CommitSuccessful);
                }
            }
            finally
            {
                // Both flags are reset even if a handler throws, so PreventEditingSet never
                // carries over to the next commit.
                DuringValidation = false;
                PreventEditingSet = false;
            }
        }

        /// <summary>
        /// Returns whether or not the value being edited is an array.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsArray
        {
            get { return mbIsArray; }
        }

        #region Refresh and Editing methods

        /// <summary>
        /// Override with any refreshing needed. May be similar in function to
        /// <see cref="AFCheckBox.InitializeObject"/>. The primary difference is that here
        /// you can depend on either GridViewBase, or Cell, depending on type of object you need
        /// to access.
        /// </summary>
        public virtual void RefreshControl()
        {
        }

        /// <summary>
        /// Sets the control and the parent <see cref="AFGridView"/> in different modes.
        /// You should call this everywhere that setting your internal editing state is required.
        /// Any time you want to move in and out of editing mode, you should use this method.
        /// </summary>
        /// <param name="bEditing">When set, the control is in 'edit' mode.</param>
        public virtual void SetEditing(bool bEditing)
        {
            this.mbEditing = bEditing;
        }

        #endregion

        #region access properties

        /// <summary>
        /// Whether or not the control has not yet been initialized.
        /// </summary>
        public bool Uninitialized
        {
            get { return this.mbUninitalized; }
            set { this.mbUninitalized = value; }
        }

        /// <summary>
        /// This property allows you to check whether or not the object is in editing
        /// mode or not.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Editing
        {
            get { return this.mbEditing; }
        }

        /// <summary>
        /// Returns whether the control is active, i.e. visible.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active
        {
            get { return this.Visible; }
        }

        /// <summary>
        /// The cell contained by this control.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFGridViewCell Cell
        {
            get { return this.mAFGridViewCell; }
            set { this.mAFGridViewCell = value; }
        }

        /// <summary>
        /// Whether or not this control has been attached through an
        /// <see cref="AFGridView"/> object.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GridViewBase
        {
            get { return this.mbAFGridViewBase; }
            set { this.mbAFGridViewBase = value; }
        }

        /// <summary>
        /// Here, we assume the object was initialized from AFGridViewCell.AFSelection
        /// </summary>
        public virtual void InitializeObject(object inObj)
        {
            // While changes are blocked, the checked state and editing flag stay as they are.
            if (DoNotAllowChanges)
                return;

            this.AFSelection = inObj;
            SetEditing(false);
        }

        /// <summary>
        /// Save the object for output.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object EditedObject
        {
            get
            {
                // When read-only, the object as assigned is returned; otherwise its string form
                // held in Text.
                return ReadOnly ? mEditedObject : EditedObjectString;
            }
            set
            {
                if (DoNotAllowChanges)
                    return;

                mEditedObject = value;
                if (value != null)
                {
                    try
                    {
                        // Arrays are formatted through AFType; other values through
                        // AFValueTypedCell.GetString. Formatting errors are swallowed, so Text may
                        // keep its previous content.
                        if (value is Array)
                        {
                            AFType aft = new AFType(value);
                            EditedObjectString = aft.ToString();
                        }
                        else
                            EditedObjectString = AFValueTypedCell.GetString(value);
                    }
                    catch
                    {
                    }
                }
                else
                    EditedObjectString = string.Empty;
            }
        }

        /// <summary>
        /// Take care of the edited object BInding problem...
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string EditedObjectString
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// The selection of the control, i.e. its checked state.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object AFSelection
        {
            get
            {
                return Checked;
            }
            set
            {
                // The cast throws unless the value is a boxed bool; null is not accepted.
                Checked = (bool)value;
            }
        }

        /// <summary>
        /// For those controls that represent an array, this is the underlying type.
        /// Minimally, this should represent the fully assembly-qualified name of the
        /// type, as would be returned from the <see cref="Type.AssemblyQualifiedName"/>
        /// property. It's even better if you can pass it the <see cref="Type"/> object
        /// itself and allow a control to pull out all the information that it needs.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Type UnderlyingArrayType
        {
            get
            {
                return mUnderLyingArrayType;
            }
            set
            {
                mUnderLyingArrayType = value;
            }
        }

        /// <summary>
        /// To facilitate the cancel key on and off. 
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IgnoreCancelKey
        {
            get
            {
                return this.mbIgnoreCancelKey;
            }
            set
            {
                this.mbIgnoreCancelKey = value;
            }
        }

        /// <summary>
        /// When true, The Commit key will move the selection down to the next column or row. Set this to false
        /// if you want any other form of behavior.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CommitOnEnterKey
        {
            get
            {
                return this.mbCommitOnEnterKey;
            }
            set
            {
                this.mbCommitOnEnterKey = value;
            }
        }

        /// <summary>
        /// Control Specific. Defaults to NOT visible
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool VisibleChoice
        {
            get
            {
                return this.mbVisibleChoice;
            }
            set
            {
                this.mbVisibleChoice = value;
            }
        }

        // specified in secondary lists so public virtual
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IssueCancelIfEditing
        {
            get
            {
                return this.mbIssueCancelIfEditing;
            }
            set
            {
                this.mbIssueCancelIfEditing = value;
            }
        }

        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool PreventEditingSet
        {
            get
            {
                return this.mPreventEditingSet;
            }
            set
            {
                // never allow this to be set unless we are doing a validation...
                if (value)
                {
                    if (DuringValidation)
                        this.mPreventEditingSet = value;
                }
                else
                    this.mPreventEditingSet = value;
            }
        }

        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool CommitOnEnterKeyOnlyOnEditing
        {
            get
            {
                return this.mCommitOnEnterKeyOnlyOnEditing;
            }
            set
            {
                this.mCommitOnEnterKeyOnlyOnEditing = value;
            }
        }

        /// <summary>
        /// Once set to true, the control should not cause any changes to alter the display or the control itself. This is useful for modal editing types
        /// of control behaviors.
        /// </summary>
        protected bool DoNotAllowChanges
        {
            get
            {
                return mDoNotAllowChanges;
            }
            set
            {
                mDoNotAllowChanges = value;
            }
        }

        /// <summary>
        /// Handling preventing changes
        /// </summary>
        public virtual void PreventChanges(bool bPrevent)
        {
            // Writes the field directly, bypassing the virtual-free DoNotAllowChanges setter.
            mDoNotAllowChanges = bPrevent;
        }

        /// <summary>
        /// When set, the check box ignores mouse and keyboard input and is drawn
        /// in its disabled look.
        /// </summary>
        [Category("AF")]
        [Description("Gets or sets the read-only flag.")]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this.mReadOnly;
            }
            set
            {
                this.mReadOnly = value;
            }
        }
        #endregion
        #endregion
        #endregion

        #region Overrides

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // While read-only, mouse and key handlers return without calling the base class, so
            // the checked state cannot be toggled by the user.
            if (ReadOnly)
                return;

            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// Override this to update the bounding rectangle.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);   
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (ReadOnly)
                return;

            base.OnMouseUp(mevent);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly)
                return;
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ReadOnly)
                return;
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            if (ReadOnly)
                return;
            base.OnKeyUp(kevent);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The normal check box is drawn first; in read-only mode a disabled glyph is painted
            // over it.
            base.OnPaint(pevent);

            if (this.ReadOnly)
            {
                var state = this.Checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled;
                Size glyphSize = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(pevent.Graphics, state);

                // A square one pixel larger than the glyph's bigger dimension is used for
                // placement.
                int width = Math.Max(glyphSize.Width, glyphSize.Height) + 1;

                int xOffset = 0;
                // Centred vertically by default; it becomes 0 when the client area is no taller
                // than the glyph. For example, height 21 and width 14 give (21 - 14) / 2 = 3.
                int yOffset = ((this.ClientSize.Height > width) ? (this.ClientSize.Height - width) : 0) / 2;

                if (this.CheckAlign == System.Drawing.ContentAlignment.MiddleRight)
                {
                    xOffset = this.ClientSize.Width - width;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.MiddleLeft)
                {
                    xOffset = 0;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.TopCenter)
                {
                    // Top alignments use a fixed 2 pixel offset instead of 0.
                    yOffset = 2;
                    xOffset = ((this.ClientSize.Width > width) ? (this.ClientSize.Width - width) : 0) / 2;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.BottomCenter)
                {
                    // Bottom placement can go negative if the client area is shorter than the
                    // glyph, unlike the centred cases, which are clamped.
                    yOffset = this.ClientSize.Height - width;
                    xOffset = ((this.ClientSize.Width > width) ? (this.ClientSize.Width - width) : 0) / 2;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.BottomLeft)
                {
                    yOffset = this.ClientSize.Height - width;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.BottomRight)
                {
                    xOffset = this.ClientSize.Width - width;
                    yOffset = this.ClientSize.Height - width;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.TopLeft)
                {
                    yOffset = 2;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.MiddleCenter)
                {
                    // Alignments not listed keep the default x of 0 and vertical centring.
                    xOffset = ((this.ClientSize.Width > width) ? (this.ClientSize.Width - width) : 0) / 2;
                }
                else if (this.CheckAlign == System.Drawing.ContentAlignment.TopRight)
                {
                    xOffset = this.ClientSize.Width - width;
                    yOffset = 2;
                }

                System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(
                    pevent.Graphics,
                    new System.Drawing.Point(xOffset, yOffset),
                    state);
            }
        }

        #endregion

        #region Protected Member Variables
        protected bool mbUninitalized = true;
        protected bool mbEditing;
        protected bool mbTextHasChanged;
        protected bool mbIsArray;
        protected bool mbAFGridViewBase;
        protected AFGridViewCell mAFGridViewCell;
        protected object mSelectedObject;
        protected ToolTip toolTip;
        protected bool mbVisibleChoice;
        protected bool mbIgnoreCancelKey = true;
        protected bool mbCommitOnEnterKey = true;
        protected bool mbIssueCancelIfEditing;
        protected bool mbParentValidates;
        protected bool mbResetEditingOnValidation = true;
        protected bool mUpdateToolTip;
        protected bool mbTextUpdating;
        protected bool mbIsSecurityReadOnly;
        protected bool mbPostProcessEventSet;
        protected bool mAlreadyPostProcessing;
        protected bool mCommitOnEnterKeyOnlyOnEditing;
        protected Type mUnderLyingArrayType = AFType.MissingType;
        protected int mCallInvalidate = 0;
        protected object mEditedObject;
        protected bool mbUseAFTime = true;
        protected bool mbConvertBetweenLocalAndUniversalTime = true;
        private bool mPreventEditingSet;
        protected bool mDoNotAllowChanges = false;
        #endregion
    }
}
