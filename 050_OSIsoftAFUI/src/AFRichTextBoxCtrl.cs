/*
 * Rich text box used as an in-place editor that tracks an editing flag, commits on Enter and
 * cancels on Escape through the Commit and CancelEdit events, and paints an italic prompt
 * (TextCue) while it is empty. Text written by code flows through Text or EditedObjectString into
 * base.Text with TextUpdating set, so OnTextChanged does not mark the control as edited, and the
 * prior editing state is put back afterwards. Display objects arrive through EditedObject,
 * AFSelection or InitializeObject, which format them into the text. A real text change sets
 * UpdateToolTip, which schedules a post-process event; the next WM_PAINT runs
 * HandlePostProcessEvent to refresh the tooltip. The prompt is drawn in WndProc around the native
 * paint using an off-screen BufferedGraphics, and DuringValidation with PreventEditingSet lets a
 * cancel raised during validation or commit keep its effect.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;
using System.Drawing.Drawing2D;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// This class is mainly used internally for editing capabilities. You will typically not directly interact with this class.
	/// </summary>
    public class AFRichTextBoxCtrl : RichTextBox, IGridControl
    {
        #region Construction/Destruction

		/// <summary>
		/// Default constructor.
		/// </summary>
        public AFRichTextBoxCtrl()
        {
            // InitializeComponent only suspends and resumes layout; it adds no child controls.
            InitializeComponent();

            // The tooltip is created here but receives its text later, from
            // ExecutePostProcessEvent through AFPropertyPage.SetToolTipIfNeeded. ShowAlways lets
            // it appear even when the form is not active, and StripAmpersands removes ampersand
            // characters from the displayed text.
            toolTip = new System.Windows.Forms.ToolTip();
            toolTip.ShowAlways = true;
            toolTip.StripAmpersands = true;
        }

		/// <summary>
		/// Releases the unmanaged resources used by the System.Windows.Forms.RichTextBox and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed objects are released only on an explicit Dispose, not from a finalizer. The
            // buffer is nulled after disposal so the ManagedBuffer getter cannot hand out a
            // disposed object.
            if (disposing)
            {
                if (mManagedBuffer != null)
                {
                    mManagedBuffer.Dispose();
                    mManagedBuffer = null;
                }
                try
                {
                    if (TextCueFont != null)
                    {
                        // The cue font is disposed only when it is a separate object; if it is the
                        // same instance as the control's Font, the control still owns it. Any
                        // exception during this cleanup is swallowed so base.Dispose still runs.
                        if (!object.ReferenceEquals(TextCueFont, Font))
                            TextCueFont.Dispose();
                        TextCueFont = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Always reached, whether or not disposing is true, so the native window is released
            // in both cases.
            base.Dispose(disposing);
        }

        #endregion

        #region Protected data members

        /// <summary>
        /// Protected data member for Uninitialized
        /// </summary>
        protected bool mbUninitalized = true;

		/// <summary>
		/// Protected data member for UnderlyingArrayType
		/// </summary>
		protected Type mUnderLyingArrayType = AFType.MissingType;

		/// <summary>
		/// Protected data member for IgnoreCancelKey
		/// </summary>
		protected bool mbIgnoreCancelKey = true;

        /// <summary>
        /// Protected data member for CommitOnEnterKey
        /// </summary>
        protected bool mbCommitOnEnterKey = true;

        /// <summary>
        /// Protected data member for ResetEditingOnValidation
        /// </summary>
        protected bool mbResetEditingOnValidation = true;

        /// <summary>
        /// Protected data member for UseAFTime
        /// </summary>
        protected bool mbUseAFTime = true;

		/// <summary>
		/// Protected data member for ConvertBetweenLocalAndUniversalTime
		/// </summary>
		protected bool mbConvertBetweenLocalAndUniversalTime = true;

        /// <summary>
        /// Protected data member for Editing
        /// </summary>
        protected bool mbEditing;

        /// <summary>
        /// Protected data member for TextHasChanged
        /// </summary>
        protected bool mbTextHasChanged;

		/// <summary>
		/// Protected data member for IsArray
		/// </summary>
		protected bool mbIsArray;

		/// <summary>
		/// Protected data member for GridViewBase
		/// </summary>
        protected bool mbAFGridViewBase;

		/// <summary>
		/// Protected data member for Cell
		/// </summary>
        protected AFGridViewCell mAFGridViewCell;

		/// <summary>
		/// Protected data member for AFSelection
		/// </summary>
        protected object mSelectedObject;

		/// <summary>
		/// Protected data member for toolTip
		/// </summary>
        protected ToolTip toolTip;

		/// <summary>
		/// Protected data member for VisibleChoice
		/// </summary>
        protected bool mbVisibleChoice;

		/// <summary>
		/// Protected data member for IssueCancelIfEditing
		/// </summary>
		protected bool mbIssueCancelIfEditing;
        /// <summary>
        /// Protected data member for ParentValidates
        /// </summary>
        protected bool mbParentValidates;

		/// <summary>
		/// Protected data member for UpdateToolTip
		/// </summary>
        protected bool mUpdateToolTip;

		/// <summary>
		/// Protected data member for TextUpdating
		/// </summary>
        protected bool mbTextUpdating;
		/// <summary>
		/// Protected data member for IsSecurityReadOnly
		/// </summary>
		protected bool mbIsSecurityReadOnly;

        /// <summary>
        /// Protected data member for PostProcessEventSet
        /// </summary>
        protected bool mbPostProcessEventSet;
        protected bool mAlreadyPostProcessing;

		/// <summary>
		/// Protected data member for CommitOnEnterKeyOnlyOnEditing
		/// </summary>
		protected bool mCommitOnEnterKeyOnlyOnEditing;

		/// <summary>
		/// Private data member for AllowTextChangedEventOnTextChange
		/// </summary>
		private bool mAllowTextChangedEventOnTextChange;

		/// <summary>
		/// Protected data member for mCallInvalidate
		/// </summary>
		protected int mCallInvalidate;

        #endregion

        #region Private data members

		/// <summary>
		/// Protected data member for EditedObject
		/// </summary>
		protected object mEditedObject;

        /// <summary>
        /// caching buffer 
        /// </summary>
        private BufferedGraphics mManagedBuffer;

        /// <summary>
        /// used for disabling the TextCue when the attribute "Securable" is true.
        /// </summary>
        private bool mHideTextCueIfFocused;

        /// <summary>
        /// Private data member for PreventEditingSet
        /// </summary>
        private bool mPreventEditingSet;

        /// <summary>
        /// Protected data member for DoNotAllowChanges
        /// </summary>
        protected bool mDoNotAllowChanges;

        /// <summary>
        /// Private data member for PlainTextPasteOnly
        /// </summary>
        private bool mPlainTextPasteOnly = true;

        #endregion

        #region Plain text paste

        /// <summary>
        /// Gets or sets a value indicating whether only plain text is pasted with CTRL+V.
        /// </summary>
        /// <value><c>true</c> if only plain text is pasted; otherwise, <c>false</c>.</value>
        [DefaultValue(true), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public bool PlainTextPasteOnly
        {
            // Defaults to true, in which case OnKeyDown takes over Ctrl+V and pastes only the
            // clipboard's plain text.
            get { return mPlainTextPasteOnly; }
            set { mPlainTextPasteOnly = value; }
        }

        /// <summary>
        /// Pastes the clipboard as plain text on CTRL+V when only plain text pasting is allowed.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // e.Control is true whenever Ctrl is held, so combinations such as Ctrl+Shift+V also
            // match because KeyCode is still V.
            if (PlainTextPasteOnly && e.Control && e.KeyCode == Keys.V)
            {
                try
                {
                    // Pasting in the Text format inserts the clipboard contents without rich
                    // formatting; any failure, such as the clipboard being unavailable, is
                    // swallowed.
                    DataFormats.Format textFormat = DataFormats.GetFormat(DataFormats.Text);
                    Paste(textFormat);
                }
                catch (Exception)
                {
                }
                // Marked handled even when the paste failed, so the native rich paste for this
                // keystroke does not also run and insert formatted content.
                e.Handled = true;
            }
            // Still called after the custom paste, so KeyDown subscribers see the key, already
            // with Handled set to true.
            base.OnKeyDown(e);
        }

        #endregion

        #region Control repainting

        /// <summary>
        /// Returns the buffered graphics.
        /// </summary>
        protected BufferedGraphics ManagedBuffer
        {
            // Created on first use and kept until the client size changes or the control is
            // disposed; callers must check for null because allocation can be skipped or fail.
            get
            {
                if (mManagedBuffer == null)
                {
                    Graphics myGraphics = null;
                    try
                    {
                        Rectangle myClientRect = ClientRectangle;
                        // A zero or negative client size is replaced by
                        // DrawingHelper.MinimumControlWidth, which is used for both width and
                        // height.
                        if (myClientRect.Width <= 0)
                        {
                            myClientRect.Width = DrawingHelper.MinimumControlWidth;
                        }
                        if (myClientRect.Height <= 0)
                        {
                            myClientRect.Height = DrawingHelper.MinimumControlWidth;
                        }
                        // The screen Graphics only serves as the template for Allocate and is
                        // disposed in the finally block once the buffer exists.
                        myGraphics = this.CreateGraphics();
                        BufferedGraphicsContext myContext = BufferedGraphicsManager.Current;
                        // No buffer is allocated while the control has zero width or height, or
                        // when no current buffering context is available; the getter then returns
                        // null.
                        if (myContext != null && this.Width > 0 && this.Height > 0)
                        {
                            // The shared context's maximum is set one pixel larger than the
                            // control, for example 201 by 21 for a 200 by 20 control, so a
                            // client-area buffer fits within it.
                            myContext.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
                            // The buffer covers the client rectangle only, the same area that
                            // ClearTextCueBackground fills and DrawTextPrompt draws into.
                            mManagedBuffer = myContext.Allocate(myGraphics, myClientRect);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (myGraphics != null)
                        {
                            myGraphics.Dispose();
                            myGraphics = null;
                        }
                    }
                }
                // Returns null when allocation was skipped or threw.
                return mManagedBuffer;
            }
            set
            {
                mManagedBuffer = value;
            }
        }
        /// <summary>
        /// Event triggered when the client size changes, used to resize buffered graphics.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // The old buffer has the previous size, so it is dropped here and the next access to
            // ManagedBuffer allocates one that matches the new client area.
            base.OnClientSizeChanged(e);
            if (mManagedBuffer != null)
            {
                mManagedBuffer.Dispose();
                mManagedBuffer = null;
            }
        }
        #endregion

		/// <summary>
		/// Event raised when the paste operation is active.
		/// </summary>
		[Description("Event raised when the paste operation is active."), Category("AF")]
		public event PasteEventHandler PasteEvent;

		/// <summary>
		/// Delegate for the paste event handler.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		public delegate void PasteEventHandler(object sender, CancelEventArgs e);

		/// <summary>
		/// Event triggered before the paste event occurs.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnPasteEventHandler(CancelEventArgs e)
		{
			// Handlers can set Cancel on the arguments, which WndProc uses to drop a WM_PASTE
			// message.
			if (PasteEvent != null)
				PasteEvent(this, e);
		}

		/// <summary>
		/// Process Windows messages
		/// </summary>
		/// <param name="m">The windows message that occurred</param>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
		{
			// check if we are being Pasted in..., if so cancel the event otherwise process it
			if (m.Msg==(int)Win32.Msgs.WM_PASTE)
			{
                // Raised before the native control sees the paste; if any handler cancels, the
                // method returns without calling base.WndProc, so nothing is inserted. This path
                // covers WM_PASTE messages such as a context-menu paste.
                CancelEventArgs e = new CancelEventArgs();
				OnPasteEventHandler(e);
				if (e.Cancel)
					return;
			}

            // handle post process event
            try
            {
                // 15 is the value of the Win32 WM_PAINT message. Pending post-process work, the
                // tooltip refresh, runs on every paint, even when the text cue is hidden by focus.
                const int WM_PAINT = 15;
                if (m.Msg == WM_PAINT)
                {
                    this.HandlePostProcessEvent();
                }
            }
            catch (Exception)
            {
            }

            // ensure that we have pwnership of the Control.Text text and not us as TextCue param.
            try
            {
                // bStage1Draw means this paint clears the buffer and later renders it; bStage2Draw
                // means the cue text is drawn into the buffer before rendering.
                bool bStage1Draw = false;
                bool bStage2Draw = false;
                try
                {
                    // When HideTextCueIfFocused is set and the control or a child has focus, the
                    // whole cue path is skipped and only the native paint runs.
                    if (!this.HideTextCueIfFocused || !this.ContainsFocus)
                    {
                        const int WM_PAINT = 15;
                        bool bIsPaintMessage = m.Msg == WM_PAINT;

                        // the OnTextChanged event is too late for SHIFT+HOME, we need a paint message drawing over RichTextBox because they don't fire a TextChanged event.
                        if (bIsPaintMessage)
                        {
                            // The call above has already cleared PostProcessEventSet, so this one
                            // executes only if something set the flag again in the meantime.
                            this.HandlePostProcessEvent();
                        }

                        // The cue is shown only when TextCue has content and the displayed text,
                        // read through EditedObjectString from base.Text, is empty.
                        bool bShouldDrawTextCue = bIsPaintMessage && !string.IsNullOrEmpty(TextCue) && string.IsNullOrEmpty(Text);
                        // Also requires a created handle and that the control is not UserPaint,
                        // which means the native control paints itself and the cue is layered over
                        // its output.
                        bStage1Draw = this.IsHandleCreated & bIsPaintMessage & bShouldDrawTextCue && !this.GetStyle(ControlStyles.UserPaint);
                        // handle the send/post paint message by drawing the textCue.
                        if (bStage1Draw)
                        {
                            // The buffer is filled with BackColor before the native paint, so the
                            // later render starts from a blank background; ClearTextCueBackground
                            // also resets DrewTextCue.
                            bStage2Draw = bShouldDrawTextCue;
                            if (this.ManagedBuffer != null)
                            {
                                if ((bStage2Draw) || DrewTextCue)
                                {
                                    ClearTextCueBackground(this.ManagedBuffer.Graphics);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // finally call the base window message.
                    base.WndProc(ref m);
                }

                // Checked again after the native paint because focus or the buffer can change
                // while the base message runs. The buffer is then drawn over the native output of
                // the empty box.
                if (((!this.HideTextCueIfFocused || !this.ContainsFocus) && this.ManagedBuffer != null) & bStage1Draw)
                {
                    if (bStage2Draw)
                    {
                        // The cue text is drawn into the off-screen buffer first and then copied
                        // to the screen by RenderBuffer.
                        DrawTextPrompt(this.ManagedBuffer.Graphics);
                    }

                    // render the RichTextBox.
                    RenderBuffer();
                }
            }
            catch (Exception)
            {
            }
		}

        /// <summary>
        /// Used for disabling the TextCue when the attribute "Securable" is true (determined by AFPropertyPage.cs).
        /// </summary>
        internal bool HideTextCueIfFocused
        {
            // Internal switch that WndProc reads; while it is true, focus suppresses the text cue.
            get { return mHideTextCueIfFocused; }
            set { mHideTextCueIfFocused = value; }
        }

        #region TextCue support
        /// <summary>
        /// Render the buffer.
        /// </summary>
        private void RenderBuffer()
        {
            // Reading ManagedBuffer may allocate a buffer; if that fails the method returns
            // without drawing.
            if (ManagedBuffer == null)
                return;

            Graphics gr = null;
            try
            {
                gr = this.CreateGraphics();
                // Copies the whole buffer onto a fresh Graphics of the control, which is disposed
                // in the finally block; render errors are swallowed.
                ManagedBuffer.Render(gr);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (gr != null)
                {
                    gr.Dispose();
                    gr = null;
                }
            }
        }

        /// <summary>
        /// Lets InvalidateAll pass itself to Invoke when it is called from a non-UI thread.
        /// </summary>
        private delegate void InvalidateAllDelegate();

		/// <summary>
		/// Posts a message to the post process event handler.  The default occurs when the text of the field changes.
		/// </summary>
        protected virtual void ExecutePostProcessEvent()
        {
			// The flag is cleared before the tooltip is set; clearing it through the property does
			// not schedule another post-process event.
			if (this.UpdateToolTip)
			{
				this.UpdateToolTip = false;

				// Empty text leaves the tooltip as it was.
				if (!string.IsNullOrEmpty(this.Text))
				{
					AFPropertyPage.SetToolTipIfNeeded(toolTip, this, Text);
				}
			}
		}

		/// <summary>
		/// Invalidates the entire control.  Includes InvokeRequired functionality to ensure it occurs when necessary.
		/// </summary>
        protected virtual void InvalidateAll()
        {
            try
            {
                // From another thread, Invoke blocks the caller and reruns this method on the UI
                // thread, where the else branch invalidates. Any exception from either path is
                // swallowed.
                if (this.InvokeRequired)
                {
                    InvalidateAllDelegate del = InvalidateAll;
                    Invoke(del);
                }
                else
                {
                    this.Invalidate();
                }
            }
            catch (Exception)
            {
            }
        }

		

        /// <summary>
        /// Protected data member for PostProcessEventSet
        /// </summary>
        protected bool PostProcessEventSet
        {
            // Pending marker set by SetPostProcessEvent and consumed by HandlePostProcessEvent on
            // the next WM_PAINT.
            get { return mbPostProcessEventSet; }
            set { mbPostProcessEventSet = value; }
        }

		/// <summary>
		/// Method to set TextChanged event in the post process event handler.  This is to help make it more efficient.
		/// </summary>
        protected virtual void SetPostProcessEvent()
        {
			// Incremented on every call, including calls made while an event is already pending.
			mCallInvalidate++;

			// Only the first request while nothing is pending invalidates, so bursts of changes
			// coalesce. For example, three text changes before one paint add 3 to mCallInvalidate
			// but cause one Invalidate and one tooltip update.
			if (!this.PostProcessEventSet)
            {
                this.PostProcessEventSet = true;
                // Without a handle, or while hidden, no repaint is requested; the flag stays set
                // until a paint arrives while the control is visible, because
                // HandlePostProcessEvent checks the same conditions. A request made from inside
                // ExecutePostProcessEvent also skips Invalidate because AlreadyPostProcessing is
                // true.
                if (this.IsHandleCreated && Visible)
                {
                    // RichTextBoxCtrls have an invalidate in OnTextChanged
                    if (!this.AlreadyPostProcessing)
                        this.Invalidate();
                }
			}
        }
        /// <summary>
        /// Protected data member for AlreadyPostProcessing
        /// </summary>
        protected bool AlreadyPostProcessing
        {
            // Reentrancy guard that HandlePostProcessEvent sets around its work;
            // SetPostProcessEvent also reads it to skip invalidating.
            get { return mAlreadyPostProcessing; }
            set { mAlreadyPostProcessing = value; }
        }

		/// <summary>
		/// Handles the post process event if it has been set.
		/// </summary>
        protected virtual void HandlePostProcessEvent()
        {
            // Stops a nested call, for example a paint triggered while the tooltip is being set,
            // from running the post-process work a second time.
            if (AlreadyPostProcessing)
                return;

            try
            {
                AlreadyPostProcessing = true;

                // Work is done only when it is pending and the control has a handle and is
                // visible; otherwise the flag stays set for a later paint.
                if (this.PostProcessEventSet && this.IsHandleCreated && Visible)
                {
                    // The flag is cleared before executing, so a change made during execution sets
                    // it again and is detected by the check below.
                    this.PostProcessEventSet = false;
                    ExecutePostProcessEvent();
                    // The rerun happens at most once. If the flag is set yet again during the
                    // rerun, it remains pending until a later WM_PAINT.
                    if (this.PostProcessEventSet) // if the post process event set again we need to run again to make sure it picks up the last change
                    {
                        this.PostProcessEventSet = false;
                        ExecutePostProcessEvent();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Always reset, even when execution throws, so later paints can process new
                // events.
                AlreadyPostProcessing = false;
            }
        }
        #endregion

		/// <summary>
		/// Clears a specified portion of the control
		/// </summary>
        /// <param name="bInitializeObject">Is this a regular object and not an attribute or value</param>
        internal virtual void ClearControl(bool bInitializeObject)
        {
            // Text goes through the Text setter, so the text is left alone while DoNotAllowChanges
            // is set, but ReadOnly and Uninitialized are still reset.
            this.Text = string.Empty;
            this.ReadOnly = false;
            Uninitialized = true;
        }

		/// <summary>
		/// Handles the validation of the control
		/// </summary>
        internal bool ParentValidates
        {
            // When true, OnValidating only toggles its flags and returns, and the enclosing
            // control runs the validation logic.
            get { return mbParentValidates; }
            set { mbParentValidates = value; }
        }

		/// <summary>
		/// Returns true if resetting the editing state on validation
		/// </summary>
        internal bool ResetEditingOnValidation
        {
            // Defaults to true; OnValidating then sets Editing from the validation result and
            // copies it into TextHasChanged.
            get { return mbResetEditingOnValidation; }
            set { mbResetEditingOnValidation = value; }
        }

        /// <summary>
        /// Returns true if the text has changed
        /// </summary>
        internal virtual bool TextHasChanged
        {
            // Set to true by OnTextChanged for user edits, and set to the editing state after
            // validation.
            get { return mbTextHasChanged; }
            set { mbTextHasChanged = value; }
        }

		/// <summary>
		/// Called when the read only nature of the control changes
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnReadOnlyChanged(EventArgs e)
        {
            // Base is called first, so ReadOnlyChanged subscribers run before the ReadOnlyUpdated
            // hook, which does nothing here.
            base.OnReadOnlyChanged(e);
            ReadOnlyUpdated(this.ReadOnly);
        }

		/// <summary>
		/// Flags that the read only state has been updated
		/// </summary>
		/// <param name="bReadOnly">Returns true if read only</param>
		protected virtual void ReadOnlyUpdated(bool bReadOnly)
        {
        }

		/// <summary>
		/// Flags that the security state has been updated
		/// </summary>
		/// <param name="bLocked">Returns true if locked for security reasons</param>
		protected virtual void OnUpdateSecurity(bool bLocked)
        {
            // Only direct child controls are visited, not their descendants. Children that
            // implement IAFControlSecurity get the flag, TextBoxes become read-only, and anything
            // else is disabled, except TabControls and Buttons, which keep their state.
            foreach (Control con in Controls)
            {
                if (con != null)
                {
                    IAFControlSecurity sec = con as IAFControlSecurity;
                    if (sec != null)
                    {
                        sec.IsSecurityReadOnly = bLocked;
                    }
                    else
                    {
                        TextBox tb = con as TextBox;
                        if (tb != null)
                        {
                            tb.ReadOnly = bLocked;
                        }
                        else if (!(con is TabControl) && !(con is Button))
                        {
                            con.Enabled = !bLocked;
                        }
                    }
                }
            }
        }
        #region IAFControl Members

		/// <summary>
		/// Clears the selected text in the control
		/// </summary>
        public void ClearSelectedText()
        {
            // Works on the whole text string through the Text setter, so it does nothing while
            // DoNotAllowChanges is set. For example, "abcdef" with start 2 and length 3 becomes
            // "abf".
            if (this.SelectionStart >= 0 && this.SelectionLength > 0)
            {
                this.Text = this.Text.Remove(this.SelectionStart, this.SelectionLength);
            }
        }

		/// <summary>
		/// Gets or sets a value which determines whether a Cancel event is issued if the control is in editing mode.
		/// </summary>
		/// <value><c>true</c> if the Cancel event is issued when editing; otherwise, <c>false</c>.</value>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public virtual bool IssueCancelIfEditing
		{
			// Read by the Escape handling in ProcessCmdKey; it matters only while IgnoreCancelKey
			// is true.
			get { return mbIssueCancelIfEditing; }
			set { mbIssueCancelIfEditing = value; }
		}

        /// <summary>
        /// Gets or sets whether setting the editing state is prevented.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public virtual bool PreventEditingSet
        {
            // Latch that stops OnValidating and OnCommit from changing the editing state after a
            // cancel.
            get { return mPreventEditingSet; }
            set
            {
                // Setting it to false is always accepted; true is accepted only while OnValidating
                // or OnCommit is running. A cancel issued from a validation or commit handler
                // therefore sticks, and both methods clear the latch in their finally blocks.
                if (value == false || DuringValidation)
                    mPreventEditingSet = value;
            }
        }

        /// <summary>
        /// Protected data member for DuringValidation
        /// </summary>
        protected bool DuringValidation { get; set; }

        /// <summary>
        /// Called to perform validation
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Set first so that handlers run from base.OnValidating can latch
                // PreventEditingSet through CancelTheEditing.
                this.DuringValidation = true;

                // if the parent validates we skip the code below, the below code will be called my the parent.
                if (ParentValidates)
                    return;

                // issue validate event, the derived control may reset the value of the text field or issue it's own event canceling the edit.
                base.OnValidating(e);

                // make sure it is parented, might be moved temporarily when being used for editing
                if (ResetEditingOnValidation)
                {
                    // Editing becomes e.Cancel: a rejected value keeps the control in editing mode
                    // and an accepted one ends it, unless a handler latched PreventEditingSet.
                    if (PreventEditingSet == false)
                        SetEditing(e.Cancel);
                    // TextHasChanged mirrors the editing state, so accepted input clears it and
                    // rejected input keeps it set.
                    this.TextHasChanged = mbEditing;
                }
            }
            finally
            {
                // Runs even after the early return for ParentValidates or an exception, so the
                // latch never carries over to the next validation or commit.
                this.DuringValidation = false;
                PreventEditingSet = false;
            }
        }

		/// <summary>
		/// Triggers when the mouse is pushed down inside the control
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnMouseDown(MouseEventArgs e)
        {
            // when in an AFGridViewBase always set editing on mouse down enabling mouse clicks to select text
            if (!this.ReadOnly)
            {
                // In grid mode, a click on an editable control enters editing so that later keys
                // are treated as input keys and the mouse can select text.
                if (this.GridViewBase)
                {
                    SetEditing(true);
                }
            }

            // Called after the editing state is set, so MouseDown subscribers already see the
            // control as editing.
            base.OnMouseDown(e);
        }

		/// <summary>
		/// Called when going visible changes
		/// </summary>
		/// <param name="e">The event arguments</param>
		protected override void OnVisibleChanged(EventArgs e)
        {
            // if it was in editing cancel the editing
            if (this.Editing)
            {
                // Runs on both hiding and showing, before VisibleChanged subscribers run;
                // CancelTheEditing raises CancelEdit and clears the editing flag.
                CancelTheEditing();
            }

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Determines whether the specified key is an input key.
        /// </summary>
        /// <param name="keyData">The key data.</param>
        /// <returns><c>true</c> if the key is an input key; otherwise, <c>false</c>.</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // inside an AFGridViewBase keys are only input keys while editing
            if (!this.Editing && mbAFGridViewBase)
                return false;

            // Outside grid mode, or while editing, the RichTextBox decides which keys are input
            // keys.
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Protected data member for UpdateToolTip
        /// </summary>
        protected bool UpdateToolTip
        {
            // Setting true schedules a post-process event so the tooltip catches up after the
            // paint; setting false only clears the request.
            get { return mUpdateToolTip; }
            set
            {
                mUpdateToolTip = value;
                if (value)
                    SetPostProcessEvent(); // the tool tip should be updated after the text is updated
            }
        }

        /// <summary>
        /// Protected data member for TextUpdating
        /// </summary>
        protected bool TextUpdating
        {
            // While true, OnTextChanged returns right away, so code-driven updates neither mark
            // editing nor raise TextChanged.
            get { return mbTextUpdating; }
            set { mbTextUpdating = value; }
        }
        #region IAFControl Events

		/// <summary>
		/// Event raised when committing the editing.
		/// </summary>
		[Description("Event raised when editing changes are committed."), Category("AF")]
		public event CommitEventHandler Commit;

		/// <summary>
		/// Called when the Commit event should occur.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnCommit(CommitEventArgs e)
        {
            // Marks validation as running so a Commit handler that cancels editing can latch
            // PreventEditingSet.
            try
            {
                this.DuringValidation = true;
                if (this.Commit != null)
                {
                    // After handlers run, a failed commit keeps the control in editing mode and a
                    // successful one ends it. With no Commit subscribers, the editing state is not
                    // changed.
                    this.Commit(this, e);
                    if (PreventEditingSet == false)
                        SetEditing(!e.CommitSuccessful);
                }
            }
            finally
            {
                // Cleared even when a Commit handler throws.
                this.DuringValidation = false;
                PreventEditingSet = false;
            }
        }

		/// <summary>
		/// Event raised when canceling the editing.
		/// </summary>
		[Description("Event raised when editing changes are canceled."), Category("AF")]
		public event CancelEditEventHandler CancelEdit;

		/// <summary>
		/// Called when the CancelEdit event should occur.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected virtual void OnCancelEdit(EventArgs e)
        {
            // since all controls derived from this one call this function we know that the
            // editing should be canceled
            if (this.CancelEdit != null)
            {
                // Subscribers run before the flag changes, so they still see Editing as true;
                // editing then ends whether or not anyone subscribed.
                this.CancelEdit(this, e);
            }
            SetEditing(false);
        }

		#endregion

		/// <summary>
		/// Called when the text of the field changes.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnTextChanged(System.EventArgs e)
        {
            // Updates made by code set TextUpdating, so they skip the editing flag,
            // TextHasChanged, the tooltip and the TextChanged event, because base is not called.
            // Writes that go straight to base.Text, as AFSelection does, still arrive here.
            if (TextUpdating)
            {
                return; 
            }

            // Any other text change, such as typing, pasting or an AFSelection write, puts the
            // control into editing mode.
            SetEditing(true);
            mbTextHasChanged = true;

            // there are only two paths into this function, one through "OnTextBoxTextChanged" and the "Text" property. Both a suitable to update the tool tip.
            if (!AFHelper.IsIMEActive())
            {
                // Tooltip updates are skipped while AFHelper.IsIMEActive returns true, and they
                // are only scheduled when one is not already pending.
                if (this.UpdateToolTip == false && this.Text != null)
                {
                    this.UpdateToolTip = true;
                }
            }
            // Reached only for changes that were not suppressed, so TextChanged subscribers never
            // see code-driven updates unless AllowTextChangedEventOnTextChange is set.
            base.OnTextChanged(e);
        }

		/// <summary>
		/// Issues a commit event.  This is called when enter is pressed.
		/// </summary>
		/// <returns>Returns true if succesful</returns>
        protected bool IssueCommit()
        {
            // The event carries the current text and the grid cell, which is null outside a grid;
            // the result reports whether a handler accepted the value.
            CommitEventArgs e = new CommitEventArgs(this.Text, null, this.Cell);
            OnCommit(e);
            return e.CommitSuccessful;
        }

		/// <summary>
		/// Process command keys
		/// </summary>
		/// <param name="msg">Message being processed</param>
		/// <param name="keyData">The key data</param>
		/// <returns></returns>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode), SecurityPermissionAttribute(SecurityAction.InheritanceDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key before the control processes it; false passes it on
            // to normal handling.
            bool bHandled = true;
            switch (keyData)
            {
                case Keys.Return:
                    // we want to allow return here in case of a multi-line text box
                    // otherwise let the message propagate to derived classes to pick
                    // it up.  Only do this for a single line, MUTLILINE is handled 
                    // in an enclosing control that is aware of whether a new line has been
                    // enclosed.  Otherwise Shift+Return multi-line will kill the current text.
                    bHandled = !this.Multiline;
                    // In a multiline box, Enter is passed to base.ProcessCmdKey so it can insert a
                    // new line; the enclosing control decides about committing.
                    if (!bHandled)
                        break;
                    else
                    {
                        bool bSelectedCommitted = false;
                        try
                        {
                            // CommitOnEnterKeyOnlyOnEditing takes precedence: when it is set,
                            // Enter commits only while editing and CommitOnEnterKey is not
                            // consulted.
                            if (this.CommitOnEnterKeyOnlyOnEditing)
                            {
                                bHandled = this.Editing;
                                if (bHandled)
                                {
                                    // Records that a commit was issued, which is needed for the
                                    // return value below.
                                    bSelectedCommitted = true; // this just says that we are doing the commit versus just sending back the base return (true or false)
                                    IssueCommit();
                                }
                            }
                            else if (this.CommitOnEnterKey) // only commit on enter key press for certain fields
                            {
                                bSelectedCommitted = true; // this just says that we are doing the commit versus just sending back the base return (true or false)
                                // Commits on every Enter, even when nothing was edited; with both
                                // options false, Enter issues no commit.
                                IssueCommit();
                            }
                        }
                        finally
                        {
                            // to move cursor to the end.
                            this.SelectionStart = this.Text.Length;
                            // Moves the caret to the end with no selection, even when the commit
                            // throws.
                            this.SelectionLength = 0;
                        }

                        // report the key as handled to prevent the beep when the entered data match the original data.
                        if (this.Multiline == false && IgnoreCancelKey == false && (bSelectedCommitted == true))
                        {
                            // True only when a commit was issued and IgnoreCancelKey is false.
                            // With the default IgnoreCancelKey of true, Enter returns false even
                            // after committing, and base.ProcessCmdKey is not consulted on either
                            // path.
                            return true;
                        }
                        return false;
                    }
                case Keys.Escape:
                    // With IgnoreCancelKey false, every Escape cancels. With the default true,
                    // Escape cancels only when IssueCancelIfEditing is set and the control is
                    // editing; otherwise base handles the key.
                    if (!IgnoreCancelKey || (IssueCancelIfEditing && this.Editing))
                    {
                        // bHandled stays true here, so the canceled Escape is consumed and
                        // base.ProcessCmdKey is skipped.
                        OnCancelEdit(EventArgs.Empty);
                    }
                    else
                    {
                        bHandled = false;
                    }
                    break;
                default:
                    bHandled = false;
                    break;
            }
            if (!bHandled)
            {
                // Keys not handled above, and an Enter in a multiline box, get the default
                // processing.
                bHandled = base.ProcessCmdKey(ref msg, keyData);
            }
            return bHandled;
        }

		/// <summary>
		/// If true allows the display text cell class to issue TextChanged events as the text is updated internally.
		/// </summary>
		/// <value><c>true</c> if the text changed event is allowed on a text change; otherwise, <c>false</c>.</value>
		[DefaultValue(false), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool AllowTextChangedEventOnTextChange
		{
			// When true, the Text and EditedObjectString setters leave TextUpdating false, so
			// code-driven changes reach OnTextChanged and mark the control as editing.
			get { return mAllowTextChangedEventOnTextChange; }
			set { mAllowTextChangedEventOnTextChange = value; }
		}

		/// <summary>
		/// Gets or sets the current text.
		/// </summary>
		/// <value>The current text.</value>
		public virtual string Text
        {
            get
            {
                // Reads base.Text through EditedObjectString. Because this property hides rather
                // than overrides Text, calls through a RichTextBox or Control reference use the
                // base property and skip this logic.
                return this.EditedObjectString;
            }
            set
            {
                // While changes are prevented, assignments are ignored without any error.
                if (DoNotAllowChanges)
                    return;

                // The editing state is saved so that a code-driven assignment cannot start or end
                // editing; it is put back in the finally block.
                bool bEditing = Editing;
                try
                {
					if (!this.AllowTextChangedEventOnTextChange)
					{
						TextUpdating = true;
					}
                    // EditedObjectString repeats the same suppress-and-restore steps and formats
                    // the value through AFValueTypedCell.GetString before it reaches base.Text.
                    this.EditedObjectString = value;
                }
                finally
                {
                    // Runs even when the assignment throws, so the suppression flag never stays
                    // stuck on.
                    SetEditing(bEditing);
					// update status
					TextUpdating = false;
                }
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the content of the control is read only.
		/// </summary>
		/// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
		public bool ReadOnly
        {
            get { return base.ReadOnly; }
            // Passes straight to base, so OnReadOnlyChanged fires and calls ReadOnlyUpdated.
            set { base.ReadOnly = value; }
        }

        /// <summary>
        /// Protected data member for DoNotAllowChanges
        /// </summary>
        protected bool DoNotAllowChanges
        {
            // While true, the Text, EditedObjectString and EditedObject setters and
            // InitializeObject return without changing anything; PreventChanges sets it.
            get { return mDoNotAllowChanges; }
            set { mDoNotAllowChanges = value; }
        }

        /// <summary>
        /// The selection start.
        /// </summary>
        protected int mSavedSelectionStart = -1;

        /// <summary>
        /// Protected data member for SavedSelectionStart
        /// </summary>
        protected int SavedSelectionStart
        {
            // -1 means no caret position is saved; PreventChanges writes it and reads it back.
            get { return mSavedSelectionStart; }
            set { mSavedSelectionStart = value; }
        }

		/// <summary>
		/// Cancels the editing of the control
		/// </summary>
		public virtual void CancelTheEditing()
        {
            // CancelEdit subscribers run and editing ends first; the latch is accepted only while
            // validation or a commit is running, in which case those methods leave the editing
            // state alone.
            OnCancelEdit(EventArgs.Empty);
            PreventEditingSet = true; // don't allow call back to editing to be made into this control
        }

		/// <summary>
		/// Selects all the text in the control
		/// </summary>
		public virtual void SelectAllText()
        {
            // Selects the whole text through the RichTextBox SelectAll.
            this.SelectAll();
        }

		/// <summary>
		/// Sets the focus on the control
		/// </summary>
		public virtual void SetFocus()
        {
            // Focus is requested only when the control has a handle and is visible.
            if (this.IsHandleCreated && Visible)
            {
                Focus();
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="CommitOnEnterKeyOnlyOnEditing"/> option is editing. 
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the <see cref="CommitOnEnterKeyOnlyOnEditing"/> option is editing; otherwise, <c>false</c>.
		/// </value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public virtual bool CommitOnEnterKeyOnlyOnEditing
        {
            // Read by the Enter handling in ProcessCmdKey, where it takes precedence over
            // CommitOnEnterKey.
            get { return mCommitOnEnterKeyOnlyOnEditing; }
            set { mCommitOnEnterKeyOnlyOnEditing = value; }
        }

		/// <summary>
		/// Prevents or enables changes to be made.
		/// </summary>
		/// <param name="bPrevent">if set to <c>true</c> changes are disabled; otherwise, <c>false</c></param>
		public virtual void PreventChanges(bool bPrevent)
        {
            // Turning prevention on saves the caret position. Turning it off restores a saved
            // position above 0 and then resets the saved value to -1; for example, a saved 5 moves
            // the caret back to 5.
            if (bPrevent)
            {
                SavedSelectionStart = this.SelectionStart;
            }
            else if (SavedSelectionStart > 0)
            {
                // A saved start of 0 or -1 is left as it is, and the caret is not moved.
                this.SelectionStart = SavedSelectionStart;
                SavedSelectionStart = -1;
            }
            // The flag changes after the caret handling, so both directions see the old state
            // while the caret is saved or restored.
            mDoNotAllowChanges = bPrevent;
        }

		/// <summary>
		/// Returns true if validation succeeded in the underlying control.
		/// </summary>
		/// <returns></returns>
		public virtual bool ForcedValidation()
        {
            // When the control is not editing, it counts as valid without any checks.
            bool bValidated = true;
            if (this.Editing)
            {
                try
                {
                    // setup valid event args and call OnValidating directly
                    System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                    // Calls OnValidating directly instead of going through the focus-change
                    // validation cycle, so the Validating event and the editing update still run.
                    OnValidating(args);
                    // A canceled validation reports false; if anything throws, the catch leaves
                    // the result as true.
                    bValidated = !args.Cancel;
                }
                catch
                {
                }
            }
            return bValidated;
        }

		/// <summary>
		/// Returns true if uninitialized.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool Uninitialized
        {
            // Starts true, and ClearControl sets it back to true.
            get { return mbUninitalized; }
            set { mbUninitalized = value; }
        }

		/// <summary>
		/// Gets or sets a value indicating whether to convert between local and universal time.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if converting between local and universal time; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(true), Bindable(true), Browsable(true), Description("If set, the time will be converted to local time for display purposes."), Category("AF")]
		public bool ConvertBetweenLocalAndUniversalTime
		{
			// Exposed for callers and designers; the setting has no effect on this control's own
			// text handling.
			get { return mbConvertBetweenLocalAndUniversalTime; }
			set { mbConvertBetweenLocalAndUniversalTime = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to use AFTime as appropriate in conversions.
		/// </summary>
		/// <value><c>true</c> if using AF Time; otherwise, <c>false</c>.</value>
        [DefaultValue(true), Bindable(true), Browsable(true), Description("If set, AFTime will be used for conversions."), Category("AF")]
		public virtual bool UseAFTime
		{
			// Exposed as a configuration flag; this control's own text handling does not read it.
			get { return mbUseAFTime; }
			set { mbUseAFTime = value; }
		}

        /// <summary>
        /// Issues a commit if editing.
        /// </summary>
        /// <returns><c>true</c> if not editing or if successful if editing; otherwise, <c>false</c>.</returns>
        public virtual bool Committed()
        {
            // With nothing being edited there is nothing to commit, so the method reports success.
            if (!this.Editing)
            {
                return true;
            }

            // Returns the CommitSuccessful result; OnCommit keeps the control editing when the
            // commit fails.
            return IssueCommit();
        }

        #endregion
        #region IGridControl Members

        /// <summary>
        /// Returns true if this instance is an array.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public virtual bool IsArray
        {
            // Read-only here; only this class and derived classes can change the backing field.
            get { return mbIsArray; }
        }

		/// <summary>
		/// Refreshes the control
		/// </summary>
		public virtual void RefreshControl()
        {
        }

		/// <summary>
		/// Sets the editing state
		/// </summary>
		/// <param name="bEditing">Editing value</param>
		public virtual void SetEditing(bool bEditing)
        {
            // The only place that writes mbEditing; derived classes can override it to react to
            // editing changes.
            mbEditing = bEditing;
        }

		/// <summary>
		/// Returns the editing state
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool Editing
        {
            get
            {
                return mbEditing;
            }
        }

		/// <summary>
		/// Returns true if active
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool Active
        {
            get
            {
                // Being visible counts as being active.
                return Visible;
            }
        }

		/// <summary>
		/// Returns the AF grid view cell
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public AFGridViewCell Cell
        {
            // Passed into CommitEventArgs by IssueCommit so that commit handlers know which grid
            // cell is being edited.
            get { return mAFGridViewCell; }
            set { mAFGridViewCell = value; }
        }

		/// <summary>
		/// True if it is an AF grid view cell
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public bool GridViewBase
        {
            // When true, a mouse click enters editing, and IsInputKey returns false for all keys
            // until editing starts.
            get { return mbAFGridViewBase; }
            set { mbAFGridViewBase = value; }
        }

		/// <summary>
		/// Resets the entire scroll value to the first character
		/// </summary>
		internal void ResetScroll()
        {
            // Clearing the text and setting it back makes the native control scroll back to its
            // first character. Both writes go through the Text setter, so the editing state is
            // kept and no TextChanged is raised.
            try
            {
                if (this.TextLength > 0)
                {
				    string sSavedText = this.Text;
				    int start = this.SelectionStart;
				    int len = this.SelectionLength;
				    this.Text = string.Empty;
				    this.Text = sSavedText;
				    // Setting the start to 0 first scrolls the view to the beginning, and the
				    // saved caret and selection are then put back. For example, start 10 with
				    // length 3 is selected again after the reset.
				    this.SelectionStart = 0;
				    this.SelectionStart = start;
				    this.SelectionLength = len;
                }
            }
            catch
            {
            }
        }

		#endregion
        #region IAFControl Members

		/// <summary>
		/// Initialize the object within the control
		/// </summary>
		/// <param name="inObj">The object</param>
		public virtual void InitializeObject(object inObj)
        {
            // Loading a new object while changes are prevented is ignored.
            if (DoNotAllowChanges)
                return;

            // AFSelection writes base.Text directly, so OnTextChanged sets Editing and
            // TextHasChanged; the next line clears Editing again, while TextHasChanged stays true.
            AFSelection = inObj;
            SetEditing(false);
        }

		/// <summary>
		/// Object currently being edited
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public object EditedObject
        {
            get
            {
                // An editable control returns its current text, and a read-only one returns the
                // raw object last assigned to EditedObject.
                if (ReadOnly == false)
                    return EditedObjectString;
                return mEditedObject;
            }
            set
            {
                if (DoNotAllowChanges)
                    return;

                // The raw object is stored before formatting; if formatting throws, the raw object
                // still changes but the displayed text keeps its old value.
                this.mEditedObject = value;
                if (value != null)
                {
                    try
                    {
                        // Arrays are turned into text through AFType, and every other value
                        // through AFValueTypedCell.GetString.
                        if (value is System.Array)
                        {
                            AFType afType = new AFType(value);
                            this.EditedObjectString = afType.ToString();
                        }
                        else
                        {
                            this.EditedObjectString = AFValueTypedCell.GetString(value);
                        }
                    }
                    catch
                    { }
                }
                else
                {
                    // Null shows as empty text.
                    this.EditedObjectString = string.Empty;
                }
            }
        }

		/// <summary>
		/// Gets or sets the edited object string.
		/// </summary>
		/// <value>The edited object string.</value>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public string EditedObjectString
        {
            get
            {
                // The getter ignores DoNotAllowChanges and always returns the current displayed
                // text.
                return base.Text;
            }
            set
            {
                if (DoNotAllowChanges)
                    return;

                // Same pattern as the Text setter: the editing state is saved and restored, and
                // TextUpdating keeps the change out of OnTextChanged unless
                // AllowTextChangedEventOnTextChange is set.
                bool bEditing = Editing;
                try
                {
					if (!this.AllowTextChangedEventOnTextChange)
					{
						TextUpdating = true;
					}
                    if (value != null)
                    {
                        // Even a string value is passed through AFValueTypedCell.GetString before
                        // it is displayed.
                        base.Text = AFValueTypedCell.GetString(value);
                    }
                    else
                    {
                        base.Text = string.Empty;
                    }
                }
                finally
                {
                    // Restored even when formatting throws, and TextUpdating is cleared as well.
                    SetEditing(bEditing);
					// update status
					TextUpdating = false;
                }
            }
        }

        /// <summary>
        /// Protected data member for AFSelection
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public object AFSelection
        {
            get { return mSelectedObject; }
            set
            {
                // Writes base.Text directly, so DoNotAllowChanges and TextUpdating are not applied
                // here and OnTextChanged does run.
                mSelectedObject = value;
                if (mSelectedObject != null)
                {
                    // Formatting is tried in order: array text from AFType.GetArrayText with
                    // UnderlyingArrayType, used when it is not null; then an Exception's Message;
                    // then AFValueTypedCell.GetString.
                    string s = AFType.GetArrayText(mSelectedObject, this.UnderlyingArrayType);
                    if (s != null)
                    {
                        base.Text = s;
                        return;
                    }
                    if (mSelectedObject is Exception)
                    {
                        base.Text = ((Exception)mSelectedObject).Message;
                        return;
                    }
                    base.Text = AFValueTypedCell.GetString(value);
                }
                else
                {
                    // A null selection clears the displayed text.
                    base.Text = string.Empty;
                }
            }
        }

	
		/// <summary>
		/// Gets or sets the underlying array type.
		/// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
		public virtual Type UnderlyingArrayType
		{
			// Defaults to AFType.MissingType and is passed to AFType.GetArrayText when AFSelection
			// formats an object.
			get { return mUnderLyingArrayType; }
			set { mUnderLyingArrayType = value; }
		}

        /// <summary>
        /// Gets a value to determine whether to ignore the cancel key press or not.
        /// </summary>
		/// <value><c>true</c> if the button ignores cancel click; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public bool IgnoreCancelKey
        {
            // Defaults to true, which makes Escape cancel only when IssueCancelIfEditing is set
            // and the control is editing, and makes Enter return false after committing.
            get { return mbIgnoreCancelKey; }
            set { mbIgnoreCancelKey = value; }
        }

        /// <summary>
        /// Gets or sets a value to check if we get a committed response when the enter key is pressed. Internal use only.
        /// </summary>
		/// <value><c>true</c> if committing on EnterKey is allowed; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public bool CommitOnEnterKey
        {
            // Defaults to true; used only when CommitOnEnterKeyOnlyOnEditing is false and the box
            // is single-line.
            get { return mbCommitOnEnterKey; }
            set { mbCommitOnEnterKey = value; }
        }

        /// <summary>
        /// Gets a value indicating whether to visible choice in an option list.
        /// </summary>
		/// <value><c>true</c> if a visible choice is shown in an option list; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public virtual bool VisibleChoice
        {
            // Stored here for callers; this class does not read it elsewhere.
            get { return mbVisibleChoice; }
            set { mbVisibleChoice = value; }
        }

        #endregion

        #region component designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
		#endregion

		#region TextCue
		/// <summary>
		/// Indicates the text to be used as the text that displays in the control when the control does not contain text.
		/// </summary>
		/// <value>The text cue.</value>
		[DefaultValue(null),Bindable(true),Browsable(true),Description("Gets or sets the text used as the text cue for the control."), Category("AF"), Localizable(true)]
		public System.String TextCue
		{
			get
			{
				// Defaults to null; a null or empty cue means WndProc never draws a prompt.
				return mTextCue;
			}
			set
			{
				mTextCue = value;
			}
		}

		/// <summary>
		/// Indicates the color of the text to be used when displaying the text cue for the control.
		/// </summary>
		/// <value>The color of the text cue.</value>
		[DefaultValue(typeof(System.Drawing.Color), @"InactiveCaptionText"),Bindable(true),Browsable(true),Description("Gets or sets the text color of the text cue."), Category("AF")]
		public System.Drawing.Color TextCueColor
		{
			get
			{
				// Defaults to SystemColors.InactiveCaptionText and is used as the foreground color
				// in DrawTextPrompt.
				return mTextCueColor;
			}
			set
			{
				mTextCueColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the font used for the text cue.
		/// </summary>
        protected Font TextCueFont
        {
            // Null until DrawTextPrompt creates it on first use; Dispose releases it unless it is
            // the control's own Font.
            get { return mTextCueFont; }
            set { mTextCueFont = value; }
        }

        /// <summary>
        /// Gets the italic variant of the control font used for the text cue.
        /// </summary>
        /// <returns>The text cue font.</returns>
        protected Font GetTextCueFont()
        {
            // Builds a font with FontStyle.Italic applied from the control's current Font, through
            // AFTextBoxCtrl.GetNewStyle.
            return AFTextBoxCtrl.GetNewStyle(this.Font, FontStyle.Italic);
        }

		/// <summary>
		/// Event triggered when the font changes.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);

            // The cue font is rebuilt only if one already exists; otherwise DrawTextPrompt creates
            // it from the new Font the next time it draws.
            if (TextCueFont != null)
            {
                // update the text cue fonts based on the normal font
                TextCueFont = GetTextCueFont();
            }
		}

		/// <summary>
		/// Private data member for DrewTextCue
		/// </summary>
        private bool DrewTextCue { get; set; }

		/// <summary>
		/// Clears the text cue background using the graphics context and layout alignment of the control.
		/// </summary>
		/// <param name="g">The graphics to clear with.</param>
		protected virtual void ClearTextCueBackground(System.Drawing.Graphics g)
		{
			// Called only with the managed buffer's Graphics, and returns quietly when that is
			// null.
			if (g == null)
				return;

			SolidBrush sb = null;
			try
			{
				Rectangle ClientArea = this.ClientRectangle;
				sb = new SolidBrush(BackColor);
				// Fills the entire client area with BackColor, which erases any cue left from the
				// previous paint.
				g.FillRectangle((Brush)sb, ClientArea);
			}
			catch (Exception)
			{
			}
            finally
            {
                // Reset in the finally block, so a failed fill still records that no cue is
                // showing.
                this.DrewTextCue = false;
                if (sb != null)
                {
                    sb.Dispose();
                    sb = null;
                }
            }
		}

		/// <summary>
		/// Draws the text cue using the graphics context and layout alignment of the control.
		/// </summary>
		/// <param name="g">The graphics to clear with.</param>
		protected virtual void DrawTextPrompt(System.Drawing.Graphics g)
		{
			try
			{
				if (g == null)
					return;

				// EndEllipsis shortens a cue that is too long with an ellipsis, VerticalCenter
				// centers it in the box, and NoPadding drops the renderer's default side padding.
				TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
				// Insets the text 2 pixels from the left edge; for example, a 100 by 20 client
				// area becomes a rectangle at x 2 that is 98 wide and 20 high.
				Rectangle ClientArea = new Rectangle(ClientRectangle.Left + 2, ClientRectangle.Top, ClientRectangle.Width - 2, ClientRectangle.Height);
				// Follows the paragraph alignment at the current selection; left alignment adds
				// TextFormatFlags.Default, which sets no extra bits.
				switch (SelectionAlignment)
				{
					case HorizontalAlignment.Center:
						flags |= TextFormatFlags.HorizontalCenter;
						break;
					case HorizontalAlignment.Left:
						flags |= TextFormatFlags.Default;
						break;
					case HorizontalAlignment.Right:
						flags |= TextFormatFlags.Right;
						break;
				}
                // Created lazily so that the italic variant reflects the Font in effect at first
                // draw; OnFontChanged keeps it current after that.
                if (TextCueFont == null)
                {
                    this.TextCueFont = GetTextCueFont();
                }
				// A transparent background leaves the BackColor fill from ClearTextCueBackground
				// in place behind the text.
				System.Windows.Forms.TextRenderer.DrawText(g, this.TextCue, TextCueFont, ClientArea, TextCueColor, Color.Transparent, flags);

                // Set only after a successful draw; any drawing error is swallowed, so the flag
                // stays false.
                this.DrewTextCue = true;
			}
			catch (Exception)
			{
			}
		}

		#region Private data members and properties

		/// <summary>
		/// Private data member for TextCue
		/// </summary>
		private System.String mTextCue = null;

		/// <summary>
		/// Private data member for TextCueColor
		/// </summary>
		private System.Drawing.Color mTextCueColor = System.Drawing.SystemColors.InactiveCaptionText;

		/// <summary>
		/// This is to store the TextCue to see if a change has been made
		/// </summary>
        private Font mTextCueFont = null;
		#endregion
		#endregion
	}
}
