using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base of the controls of the AF user interface. It keeps the initializing state (so that changes
    /// made while loading a control are not taken as user edits), the read-only and dirty state, the
    /// post-processing of AF change events on the UI thread, the commit/cancel and dialog-button events
    /// of editing controls, the layout adjustment after localization and the common error messages.
    /// </summary>
    public class AFBaseUserControl : UserControl
    {
        public delegate void ChangedDelegate(object sender, AFChangedEventArgs e);
        public delegate void DialogButtonClickEventHandler(object sender, DialogClickEventArgs e);
        public delegate void DialogButtonPressedEventHandler(object sender, EventArgs e);
        public delegate void DialogButtonPressingEventHandler(object sender, CancelEventArgs e);
        public delegate void LoadCompletedHandler(object sender, EventArgs e);

        /// <summary>Lock of the work shared with background threads.</summary>
        protected readonly object mLockObject = new object();
        protected bool mbReadOnly;
        protected bool mbUpdateOnLoad = true;

        private readonly Stack<bool> mInitializingStates = new Stack<bool>();
        private readonly List<Control> mExcludedFromLayoutAdjustment = new List<Control>();
        private bool mInitializing;
        protected bool mbPageDirtyFlag;
        private bool mIsSecurityReadOnly;
        private bool mPostProcessPending;
        private bool mInPostProcess;
        private bool mPostProcessWhenVisible;
        private string mCaption;

        public event CommitEventHandler Commit;
        public event CancelEditEventHandler CancelEdit;
        public event DialogButtonClickEventHandler DialogButtonClick;
        public event DialogButtonPressedEventHandler DialogButtonPressed;
        public event DialogButtonPressingEventHandler DialogButtonPressing;
        public event DirtyChangeEventHandler DirtyChange;
        public event LoadCompletedHandler LoadCompleted;

        #region state

        /// <summary>True while the control loads its values; edits seen then are not the user's.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Initializing
        {
            get { return mInitializing; }
            set { mInitializing = value; }
        }

        /// <summary>Remembers the initializing state and sets a new one; <see cref="RestoreInitializingState"/> puts it back.</summary>
        protected void SaveInitializingState(bool initializing)
        {
            mInitializingStates.Push(mInitializing);
            mInitializing = initializing;
        }

        protected void RestoreInitializingState()
        {
            if (mInitializingStates.Count > 0)
                mInitializing = mInitializingStates.Pop();
        }

        /// <summary>True until the control shows a value.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Uninitialized { get; set; } = true;

        /// <summary>True while the control refreshes itself from its object.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RefreshingControl { get; set; }

        /// <summary>Whether the control loads its values when it is loaded.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UpdateOnLoad
        {
            get { return mbUpdateOnLoad; }
            set { mbUpdateOnLoad = value; }
        }

        /// <summary>Whether the control allows no changes.</summary>
        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get { return mbReadOnly; }
            set
            {
                mbReadOnly = value;
                ReadOnlyUpdated(value);
            }
        }

        /// <summary>Whether the user may not change the shown object.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsSecurityReadOnly
        {
            get { return mIsSecurityReadOnly; }
            set
            {
                if (mIsSecurityReadOnly == value)
                    return;
                mIsSecurityReadOnly = value;
                ReadOnlyUpdated(ReadOnly || value);
            }
        }

        /// <summary>Whether the control has changes not written yet; a change raises <see cref="DirtyChange"/>.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual bool PageDirtyFlag
        {
            get { return mbPageDirtyFlag; }
            set
            {
                if (mbPageDirtyFlag == value)
                    return;
                mbPageDirtyFlag = value;
                OnDirtyChange(EventArgs.Empty);
            }
        }

        /// <summary>The selection of the control.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object AFSelection { get; set; }

        /// <summary>The title used in the captions of messages about this control.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string Caption
        {
            get { return string.IsNullOrEmpty(mCaption) ? Text : mCaption; }
            set { mCaption = value; }
        }

        /// <summary>The registry key below which the control keeps its settings.</summary>
        protected virtual string BaseRegistryString
        {
            get { return GetType().Name; }
        }

        /// <summary>Whether <see cref="DoGeneralWork"/> runs when the control is loaded.</summary>
        protected bool GeneralWorkRequired { get; set; }

        /// <summary>Whether the controls are laid out again for the lengths of the localized texts when loaded.</summary>
        protected bool AdjustControlsForLocalization { get; set; } = true;

        /// <summary>Set by controls laid out by hand; the localization layout adjustment then leaves them alone.</summary>
        protected bool NoLayoutAdjustmentRequired { get; set; }

        /// <summary>Whether the child controls take part in the localization layout adjustment.</summary>
        protected virtual bool AutoLayoutChildren
        {
            get { return !NoLayoutAdjustmentRequired; }
        }

        protected bool RenderWithVisualStyles
        {
            get { return Application.RenderWithVisualStyles; }
        }

        protected bool ShiftOn
        {
            get { return (ModifierKeys & Keys.Shift) == Keys.Shift; }
        }

        protected bool ControlOn
        {
            get { return (ModifierKeys & Keys.Control) == Keys.Control; }
        }

        #endregion

        #region events

        protected virtual void OnCommit(CommitEventArgs e)
        {
            CommitEventHandler handler = Commit;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnCancelEdit(EventArgs e)
        {
            CancelEditEventHandler handler = CancelEdit;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDialogButtonClick(DialogClickEventArgs e)
        {
            DialogButtonClickEventHandler handler = DialogButtonClick;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDialogButtonPressed(EventArgs e)
        {
            DialogButtonPressedEventHandler handler = DialogButtonPressed;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDialogButtonPressing(CancelEventArgs e)
        {
            DialogButtonPressingEventHandler handler = DialogButtonPressing;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDirtyChange(EventArgs e)
        {
            DirtyChangeEventHandler handler = DirtyChange;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnLoadCompleted(EventArgs e)
        {
            LoadCompletedHandler handler = LoadCompleted;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>Marks the control dirty when a child control changes outside initializing.</summary>
        protected virtual void afBaseControl_control_TextChanged(object sender, EventArgs e)
        {
            if (!Initializing)
                PageDirtyFlag = true;
        }

        /// <summary>Follows the edits of a child control (and its children) to keep the dirty flag.</summary>
        protected virtual void AddControlDirtyEvent(Control control)
        {
            if (control == null)
                return;
            if (control is TextBoxBase || control is ComboBox || control is DateTimePicker || control is NumericUpDown)
                control.TextChanged += afBaseControl_control_TextChanged;
            else if (control is CheckBox checkBox)
                checkBox.CheckedChanged += afBaseControl_control_TextChanged;
            else if (control is RadioButton radioButton)
                radioButton.CheckedChanged += afBaseControl_control_TextChanged;
            else if (control is AFBaseUserControl baseControl)
                baseControl.DirtyChange += afBaseControl_control_TextChanged;
            else
                foreach (Control child in control.Controls)
                    AddControlDirtyEvent(child);
        }

        #endregion

        #region overridable steps

        /// <summary>Work done once when the control is loaded, for example filling lists.</summary>
        protected virtual void DoGeneralWork()
        {
            GeneralWorkRequired = false;
        }

        /// <summary>Reloads everything the control shows.</summary>
        protected virtual void ReinitializeAll()
        {
        }

        /// <summary>Loads the values when the control is loaded.</summary>
        protected virtual void LoadUpdate()
        {
        }

        /// <summary>Empties the control; with <paramref name="bInitializeObject"/> its object is let go as well.</summary>
        internal virtual void ClearControl(bool bInitializeObject)
        {
            if (bInitializeObject)
                AFSelection = null;
            Uninitialized = true;
        }

        /// <summary>Called when the read-only state changes.</summary>
        protected virtual void ReadOnlyUpdated(bool bReadOnly)
        {
        }

        /// <summary>Whether the user may not change the object.</summary>
        protected virtual bool IsTheSecurityReadOnly(object inObj)
        {
            return AFHelper.IsSecurityReadOnly(inObj);
        }

        /// <summary>Work queued by <see cref="SetPostProcessEvent"/>, run on the UI thread.</summary>
        protected virtual void ExecutePostProcessEvent()
        {
        }

        protected virtual void HandlePostProcessEvent()
        {
            mPostProcessPending = false;
            if (IsDisposed)
                return;
            mInPostProcess = true;
            try
            {
                ExecutePostProcessEvent();
            }
            finally
            {
                mInPostProcess = false;
            }
        }

        /// <summary>
        /// Queues <see cref="ExecutePostProcessEvent"/> to run on the UI thread after the current message,
        /// once however often it is asked for before it runs. Before the window exists, it runs at load.
        /// </summary>
        protected void SetPostProcessEvent()
        {
            if (mPostProcessPending || IsDisposed)
                return;
            // Asked again from its own run while hidden (deferred layout): waits until the control is shown.
            if (mInPostProcess && !Visible)
            {
                mPostProcessWhenVisible = true;
                return;
            }
            mPostProcessPending = true;
            if (IsHandleCreated)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(HandlePostProcessEvent));
                }
                catch (InvalidOperationException)
                {
                    mPostProcessPending = false;
                }
            }
        }

        /// <summary>Lays the labels and controls out again for the lengths of their localized texts.</summary>
        protected virtual void AdjustTheControlsForLocalization()
        {
            if (!AutoLayoutChildren)
                return;
            PriorToRelayOutLabelsAndControls();
            foreach (Control control in Controls)
            {
                Label label = control as Label;
                if (label == null || !label.AutoSize || mExcludedFromLayoutAdjustment.Contains(label))
                    continue;
                // A control right of a label that grew is moved so it does not overlap the label.
                foreach (Control other in Controls)
                {
                    if (other == label || mExcludedFromLayoutAdjustment.Contains(other))
                        continue;
                    bool sameRow = other.Top < label.Bottom && other.Bottom > label.Top;
                    if (sameRow && other.Left >= label.Left && other.Left < label.Right + 3)
                    {
                        int shift = label.Right + 3 - other.Left;
                        other.Left += shift;
                        if ((other.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
                            other.Width = Math.Max(other.MinimumSize.Width, other.Width - shift);
                    }
                }
            }
            AdjustTheControlsForLocalizationComplete();
        }

        protected virtual void AdjustTheControlsForLocalizationComplete()
        {
        }

        protected virtual void PriorToRelayOutLabelsAndControls()
        {
        }

        /// <summary>Keeps controls placed by the control itself out of the localization layout adjustment.</summary>
        protected void AddExcludedFromLayoutAdjustmentControl(params Control[] controls)
        {
            foreach (Control control in controls)
                if (control != null && !mExcludedFromLayoutAdjustment.Contains(control))
                    mExcludedFromLayoutAdjustment.Add(control);
        }

        /// <summary>The labels of a column, kept out of the general adjustment and aligned together.</summary>
        protected List<Control> AddNewLabelColumn(params Label[] labels)
        {
            List<Control> column = new List<Control>(labels.Where(l => l != null));
            AddExcludedFromLayoutAdjustmentControl(column.ToArray());
            mLabelColumns.Add(column);
            return column;
        }

        /// <summary>The label columns made with <see cref="AddNewLabelColumn"/>.</summary>
        private readonly List<List<Control>> mLabelColumns = new List<List<Control>>();

        /// <summary>Whether the label is in one of the label columns already.</summary>
        protected bool LabelColumnsContainLabel(Control label)
        {
            if (label == null)
                return false;
            foreach (List<Control> column in mLabelColumns)
                if (column.Contains(label))
                    return true;
            return false;
        }

        /// <summary>
        /// The right edge, in screen coordinates, of the furthest-right child of this control that
        /// shares rows with any of the given controls (so would run into them); 0 when none does.
        /// </summary>
        internal int GetOverlappingRight(params Control[] controls)
        {
            int right = 0;
            if (controls == null)
                return right;
            foreach (Control child in Controls)
            {
                if (child == null || !child.Visible)
                    continue;
                Rectangle childRect = child.RectangleToScreen(child.ClientRectangle);
                foreach (Control control in controls)
                {
                    if (control == null || !control.Visible || control.Parent == null)
                        continue;
                    Rectangle rect = control.Parent.RectangleToScreen(control.Bounds);
                    if (childRect.Top < rect.Bottom && rect.Top < childRect.Bottom)
                        right = Math.Max(right, childRect.Right);
                }
            }
            return right;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (mPostProcessWhenVisible && Visible)
            {
                mPostProcessWhenVisible = false;
                SetPostProcessEvent();
            }
            // A control loaded before it was shown and given its object while hidden loads it now.
            if (Visible && UpdateOnLoad && Created)
            {
                UpdateOnLoad = false;
                LoadUpdate();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (IsDesignMode(this))
                return;
            if (GeneralWorkRequired)
                DoGeneralWork();
            if (AdjustControlsForLocalization)
                AdjustTheControlsForLocalization();
            if (UpdateOnLoad)
            {
                // Done here; an object given later while hidden sets it again (loaded when shown).
                UpdateOnLoad = false;
                LoadUpdate();
            }
            if (mPostProcessPending)
            {
                mPostProcessPending = false;
                SetPostProcessEvent();
            }
            OnLoadCompleted(EventArgs.Empty);
        }

        #endregion

        #region helpers

        /// <summary>Whether the object exists and is not deleted.</summary>
        protected static bool AFValid(object obj)
        {
            return AFHelper.AFValid(obj);
        }

        protected static bool Empty(string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>Whether the control runs in a forms designer.</summary>
        protected static bool IsDesignMode(Control control)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return true;
            for (Control c = control; c != null; c = c.Parent)
                if (c.Site != null && c.Site.DesignMode)
                    return true;
            return false;
        }

        /// <summary>The key without Shift and Control (and Alt when asked).</summary>
        protected internal static Keys StripModifierKeys(Keys keyData, bool stripAlt = false)
        {
            Keys strip = Keys.Shift | Keys.Control;
            if (stripAlt)
                strip |= Keys.Alt;
            return keyData & ~strip;
        }

        /// <summary>Repaints the control from any thread.</summary>
        protected void SafeInvalidate(bool invalidateChildren = false)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => Invalidate(invalidateChildren)));
            else
                Invalidate(invalidateChildren);
        }

        protected virtual void InvalidateAll()
        {
            SafeInvalidate(true);
        }

        /// <summary>Selects the combo box entry with the given text, if there is one.</summary>
        protected static void SelectIndex(ComboBox comboBox, string text)
        {
            if (comboBox == null)
                return;
            int index = string.IsNullOrEmpty(text) ? -1 : comboBox.FindStringExact(text);
            if (index >= 0)
                comboBox.SelectedIndex = index;
        }

        /// <summary>The text of a combo box as the user typed or chose it.</summary>
        protected string GetRawData(ComboBox comboBox)
        {
            return comboBox == null ? string.Empty : comboBox.Text;
        }

        /// <summary>The caption of a message about the named object.</summary>
        protected string GetCaption(string name)
        {
            if (string.IsNullOrEmpty(name))
                return Caption;
            if (string.IsNullOrEmpty(Caption))
                return name;
            return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", Caption, name);
        }

        protected void DisplayErrorMessage(Exception ex)
        {
            DisplayErrorMessage(Caption, ex);
        }

        protected void DisplayErrorMessage(string caption, Exception ex)
        {
            DrawingHelper.DisplayErrorMessage(this, caption, null, ex);
        }

        /// <summary>Shows an error message about the control.</summary>
        protected void DisplayErrorMessage(string caption, string message)
        {
            DrawingHelper.DisplayErrorMessage(this, caption ?? Caption, null, message);
        }

        /// <summary>Shows an error message over the given window.</summary>
        protected void DisplayErrorMessage(IWin32Window owner, string caption, string message)
        {
            DrawingHelper.DisplayErrorMessage(owner ?? this, caption ?? Caption, null, message);
        }

        /// <summary>
        /// Shows an error about the value of a control and asks whether to retry. On Retry the control gets
        /// the focus again, so the user can correct it; on Cancel the caller puts the old value back.
        /// </summary>
        protected DialogResult DisplayRetryCancel(Control control, string caption, Exception ex)
        {
            return DisplayRetryCancel(control, caption, DrawingHelper.ErrorMessage(ex, false));
        }

        protected DialogResult DisplayRetryCancel(Control control, string caption, string message)
        {
            return DisplayRetryCancel(control, caption, null, message, true);
        }

        protected DialogResult DisplayRetryCancel(Control control, string caption, string name, string message, bool selectAll)
        {
            if (!string.IsNullOrEmpty(name))
                message = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", name, message);
            DialogResult result = MessageBox.Show(this, message, caption ?? Caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
            if (result == DialogResult.Retry && control != null && control.CanFocus)
            {
                control.Focus();
                TextBoxBase textBox = control as TextBoxBase;
                if (selectAll && textBox != null)
                    textBox.SelectAll();
            }
            return result;
        }

        /// <summary>Shows an error and asks whether to go on with the next object; see <see cref="DrawingHelper.ContinueErrorMessage(IWin32Window, string, string, string, string, Exception, ref bool)"/>.</summary>
        protected bool ContinueErrorMessage(string caption, string name, Exception ex, ref bool bIgnoreFutureErrors)
        {
            return DrawingHelper.ContinueErrorMessage(this, caption, name, Resources.TITLE_Continue, Resources.Q_DontShowDialogAgain, ex, ref bIgnoreFutureErrors);
        }

        #endregion
        #region window and painting helpers

        private int mUpdateCount;

        /// <summary>The window handle, or zero before the window exists or after it is gone; safe from any thread.</summary>
        protected IntPtr SafeWindowHandle()
        {
            if (IsDisposed || !IsHandleCreated)
                return IntPtr.Zero;
            if (InvokeRequired)
                return (IntPtr)Invoke(new Func<IntPtr>(SafeWindowHandle));
            return Handle;
        }

        /// <summary>The rectangle (in the control's client coordinates) in screen coordinates; empty without a window.</summary>
        internal Rectangle GetSafeScreenCoordinates(Control control, Rectangle rect)
        {
            if (control == null || control.IsDisposed || !control.IsHandleCreated)
                return Rectangle.Empty;
            if (control.InvokeRequired)
                return (Rectangle)control.Invoke(new Func<Control, Rectangle, Rectangle>(GetSafeScreenCoordinates), control, rect);
            return control.RectangleToScreen(rect);
        }

        /// <summary>The client area of the control in screen coordinates.</summary>
        internal Rectangle GetThisScreenCoordinates()
        {
            return GetSafeScreenCoordinates(this, ClientRectangle);
        }

        /// <summary>Whether the screen point lies on the control.</summary>
        internal bool IsPointInThis(Point screenPoint)
        {
            return GetThisScreenCoordinates().Contains(screenPoint);
        }

        protected static bool IsLeftButton(MouseButtons button)
        {
            return (button & MouseButtons.Left) == MouseButtons.Left;
        }

        protected static bool IsRightButton(MouseButtons button)
        {
            return (button & MouseButtons.Right) == MouseButtons.Right;
        }

        /// <summary>Starts a batch of changes; the control does not paint until the last batch ends.</summary>
        protected void InternalBeginUpdate()
        {
            mUpdateCount++;
        }

        /// <summary>Ends a batch of changes and repaints the control once the last batch ended.</summary>
        protected void InternalEndUpdate()
        {
            if (mUpdateCount > 0)
                mUpdateCount--;
            if (mUpdateCount == 0)
                SafeInvalidate(true);
        }

        /// <summary>True while a batch of changes is under way.</summary>
        protected bool DisablePaint
        {
            get { return mUpdateCount > 0; }
        }

        #endregion
    }
}
